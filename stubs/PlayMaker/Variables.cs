// Stand-in for PlayMaker's FSM variables (HutongGames.PlayMaker.FsmString, FsmInt, FsmFloat, FsmObject, FsmVar).
using System;

namespace HutongGames.PlayMaker
{
	/// <summary>
	/// This carries no Name, unlike PlayMaker's NamedVariable, which names each variable.
	/// </summary>
	public abstract class NamedVariable
	{
		public abstract object RawValue { get; set; }
	}

	public class FsmString : NamedVariable
	{
		/// <summary>
		/// Value is a plain field here, while in PlayMaker it is a property.
		/// </summary>
		public string Value = "";
		public override object RawValue { get { return Value; } set { Value = (string)value; } }
		public static implicit operator FsmString( string v ) { return new FsmString { Value = v }; }
	}

	public class FsmInt : NamedVariable
	{
		public int Value;
		public override object RawValue { get { return Value; } set { Value = Convert.ToInt32( value ); } }
		public static implicit operator FsmInt( int v ) { return new FsmInt { Value = v }; }
	}

	public class FsmFloat : NamedVariable
	{
		public float Value;
		public override object RawValue { get { return Value; } set { Value = Convert.ToSingle( value ); } }
		public static implicit operator FsmFloat( float v ) { return new FsmFloat { Value = v }; }
	}

	public class FsmObject : NamedVariable
	{
		public UnityEngine.Object Value;
		public override object RawValue { get { return Value; } set { Value = (UnityEngine.Object)value; } }
	}

	/// <summary>A typed value passed as a method parameter; UpdateValue re-reads a bound variable.</summary>
	public class FsmVar
	{
		object val;

		public Type Type;
		public NamedVariable NamedVar;

		public FsmVar( Type type ) { Type = type; }

		public Type RealType { get { return Type ?? ( val != null ? val.GetType() : typeof( object ) ); } }

		public void SetValue( object v )
		{
			if( Type == null && v != null ) Type = v.GetType();
			val = v;
		}

		public object GetValue()
		{
			if( val == null && Type != null && Type.IsValueType ) return Activator.CreateInstance( Type );
			return val;
		}

		public void UpdateValue()
		{
			if( NamedVar != null ) SetValue( NamedVar.RawValue );
		}
	}
}
