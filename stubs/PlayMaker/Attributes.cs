// Stand-in for PlayMaker's editor attributes (HutongGames.PlayMaker.ActionCategory, Tooltip, CompoundArray).
using System;

namespace HutongGames.PlayMaker
{
	/// <summary>
	/// Only ScriptControl is defined here; PlayMaker's enum has many more categories.
	/// </summary>
	public enum ActionCategory { ScriptControl }

	[AttributeUsage( AttributeTargets.Class )]
	public sealed class ActionCategoryAttribute : Attribute
	{
		public ActionCategoryAttribute( ActionCategory category ) {}
		public ActionCategoryAttribute( string category ) {}
	}

	[AttributeUsage( AttributeTargets.All )]
	public sealed class TooltipAttribute : Attribute
	{
		public TooltipAttribute( string text ) {}
	}

	[AttributeUsage( AttributeTargets.Field )]
	public sealed class CompoundArrayAttribute : Attribute
	{
		public CompoundArrayAttribute( string name, string firstArrayName, string secondArrayName ) {}
	}
}
