// Stand-in for PlayMaker (HutongGames.PlayMaker): the state machine, its states, events and actions.
using System;
using System.Collections.Generic;

namespace HutongGames.PlayMaker
{
	public abstract class FsmStateAction
	{
		public Fsm Fsm { get; internal set; }
		public bool Finished { get; internal set; }

		public virtual void Awake() {}
		public virtual void Reset() {}
		public virtual void OnEnter() {}
		public virtual void OnUpdate() {}
		public virtual void OnExit() {}
		public virtual string ErrorCheck() { return ""; }

		public void Finish() { Finished = true; }
	}

	public class FsmEvent
	{
		public string Name { get; private set; }

		public FsmEvent( string name ) { Name = name; }

		public override string ToString() { return Name; }
	}

	public class FsmState
	{
		internal readonly Dictionary<string, string> transitions = new Dictionary<string, string>();

		public string Name { get; private set; }
		public FsmStateAction[] Actions { get; private set; }

		internal FsmState( string name, FsmStateAction[] actions ) { Name = name; Actions = actions; }

		public FsmState AddTransition( string eventName, string toState )
		{
			transitions[eventName] = toState;
			return this;
		}
	}

	/// <summary>
	/// States by name; Event follows the active state's transition for that event name. An event sent
	/// from inside an action switches at once and the old state's remaining actions are skipped. When every
	/// action of the active state has finished, Update sends "FINISHED" (as PlayMaker does).
	/// </summary>
	public class Fsm
	{
		readonly List<FsmState> states = new List<FsmState>();
		int generation, entered;

		public FsmState ActiveState { get; private set; }
		public string ActiveStateName { get { return ActiveState == null ? "" : ActiveState.Name; } }
		public bool Started { get; private set; }

		public FsmState AddState( string name, params FsmStateAction[] actions )
		{
			var state = new FsmState( name, actions ?? new FsmStateAction[0] );
			states.Add( state );
			foreach( var a in state.Actions ) { a.Fsm = this; a.Awake(); }
			return state;
		}

		public FsmState GetState( string name ) { return states.Find( s => s.Name == name ); }

		public void Start( string stateName )
		{
			var state = GetState( stateName );
			if( state == null ) throw new ArgumentException( "No FSM state " + stateName );
			Started = true;
			Enter( state );
		}

		internal void StartDefault()
		{
			// The first state added is the start state here, while PlayMaker starts at the state
			// its StartState names.
			if( !Started && states.Count > 0 ) Start( states[0].Name );
		}

		public void Event( FsmEvent fsmEvent )
		{
			if( fsmEvent != null ) Event( fsmEvent.Name );
		}

		public void Event( string eventName )
		{
			string target;
			// Only the active state's own transitions are checked here, while PlayMaker also
			// follows global transitions.
			if( ActiveState == null || eventName == null || !ActiveState.transitions.TryGetValue( eventName, out target ) ) return;
			var next = GetState( target );
			if( next == null ) return;
			int gen = ++generation;
			var old = ActiveState.Actions;
			for( int i = 0; i < entered && i < old.Length; i++ ) { old[i].OnExit(); if( gen != generation ) return; }
			Enter( next );
		}

		void Enter( FsmState state )
		{
			int gen = ++generation;
			ActiveState = state;
			foreach( var a in state.Actions ) a.Finished = false;
			entered = 0;
			foreach( var a in state.Actions ) { entered++; a.OnEnter(); if( gen != generation ) return; }
		}

		public void Update()
		{
			if( ActiveState == null ) return;
			int gen = generation;
			bool allDone = true;
			foreach( var a in ActiveState.Actions )
			{
				if( a.Finished ) continue;
				a.OnUpdate();
				if( gen != generation ) return;
				allDone &= a.Finished;
			}
			if( allDone ) Event( "FINISHED" );
		}
	}
}
