// Stand-in for PlayMaker's PlayMakerFSM component: owns one Fsm, starts it and updates it each frame.
using HutongGames.PlayMaker;
using UnityEngine;

public class PlayMakerFSM : MonoBehaviour
{
	public Fsm Fsm = new Fsm();

	public string ActiveStateName { get { return Fsm.ActiveStateName; } }

	public void SendEvent( string eventName ) { Fsm.Event( eventName ); }

	void Start() { Fsm.StartDefault(); }

	void Update() { Fsm.Update(); }
}
