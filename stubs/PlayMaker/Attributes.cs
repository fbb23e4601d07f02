// Stand-in for PlayMaker's editor attributes (HutongGames.PlayMaker.ActionCategory, Tooltip, CompoundArray, RequiredField).
using System;

namespace HutongGames.PlayMaker
{
	public enum ActionCategory { Audio, GameObject, ScriptControl }

	[AttributeUsage( AttributeTargets.Class )]
	public sealed class ActionCategoryAttribute : Attribute
	{
		public string Category { get; private set; }
		public ActionCategoryAttribute( ActionCategory category ) { Category = category.ToString(); }
		public ActionCategoryAttribute( string category ) { Category = category; }
	}

	[AttributeUsage( AttributeTargets.All )]
	public sealed class TooltipAttribute : Attribute
	{
		public string Text { get; private set; }
		public TooltipAttribute( string text ) { Text = text; }
	}

	[AttributeUsage( AttributeTargets.Field )]
	public sealed class CompoundArrayAttribute : Attribute
	{
		public string Name { get; private set; }
		public string FirstArrayName { get; private set; }
		public string SecondArrayName { get; private set; }
		public CompoundArrayAttribute( string name, string firstArrayName, string secondArrayName )
		{
			Name = name; FirstArrayName = firstArrayName; SecondArrayName = secondArrayName;
		}
	}

	[AttributeUsage( AttributeTargets.Field )]
	public sealed class RequiredFieldAttribute : Attribute {}
}
