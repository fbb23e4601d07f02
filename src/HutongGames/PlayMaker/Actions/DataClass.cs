/*
 * Two PlayMaker actions call a method by name on the DataClass singleton through reflection and
 * branch the state machine on its result. The bool variant sends trueEvent or falseEvent. The int
 * variant sends each event whose paired compare value equals the result. Both look up the method
 * in DoCache, keep the MethodInfo until the singleton instance changes, and refresh their FsmVar
 * parameters before each call. OnEnter makes the call once and finishes unless everyFrame is set,
 * in which case OnUpdate repeats it. ErrorCheck reuses DoCache to validate the method name, the
 * parameter count and types, and the return type.
 */
using System;
using System.Reflection;
using HutongGames.PlayMaker;
using UnityEngine;

namespace HutongGames.PlayMaker.Actions
{
	/// <summary>
	/// DataClassのメソッドの戻り値(bool)でイベントを送る
	/// </summary>
	[ActionCategory(ActionCategory.ScriptControl)]
	public class PMDataClassBoolTest : FsmStateAction
	{
		private FsmObject behaviour;

		[Tooltip("Name of the method to call on the component")]
		public FsmString methodName;

		/// <summary>
		/// パラメータ
		/// </summary>
		[Tooltip("Method paramters. NOTE: these must match the method's signature!")]
		public FsmVar[] parameters;

		/// <summary>
		/// TrueのときのEvet
		/// </summary>
		public FsmEvent trueEvent;

		/// <summary>
		/// FalseのときのEvent
		/// </summary>
		public FsmEvent falseEvent;		

		[Tooltip("Repeat every frame.")]
		public bool everyFrame;

		/// <summary>
		/// The cached reflection target and method are rebuilt by DoCache whenever
		/// DataClass.Instance no longer matches cachedBehaviour.
		/// </summary>
		private UnityEngine.Object cachedBehaviour;
		private Type cachedType;
		private MethodInfo cachedMethodInfo;
		private ParameterInfo[] cachedParameterInfo;
		private object[] parametersArray;
		private string errorString;

		/// <summary>
		/// State enter.
		/// </summary>
		public override void OnEnter()
		{
			// The array is allocated once per state entry to the configured parameter count, then
			// refilled in place on each call.
			this.parametersArray = new object[this.parameters.Length];
			this.DoMethodCall();
			// With everyFrame off the action finishes after this single call; otherwise it stays
			// active and OnUpdate repeats the call every frame.
			if(!this.everyFrame)
			{
				base.Finish();
			}
		}

		/// <summary>
		/// State Update
		/// </summary>
		public override void OnUpdate()
		{
			this.DoMethodCall();
		}

		/// <summary>
		/// メソッドの実行
		/// </summary>
		private void DoMethodCall()
		{
			// Comparing against the live singleton means a replaced DataClass instance triggers a
			// fresh lookup instead of invoking the method on an old object.
			if (this.cachedBehaviour != global::DataClass.Instance)
			{
				this.errorString = string.Empty;
				if (!this.DoCache())
				{
					Debug.LogError(this.errorString);
					base.Finish();
					return;
				}
			}
			// Mathod call result value
			object obj = null;
			// A method without parameters is invoked with a null argument array, which reflection
			// accepts for parameterless methods.
			if (this.cachedParameterInfo.Length == 0)
			{
				obj = this.cachedMethodInfo.Invoke(this.cachedBehaviour, null);
			}
			else
			{
				for (int i = 0; i < this.parameters.Length; i++)
				{
					FsmVar fsmVar = this.parameters[i];
					// UpdateValue pulls the current value of the bound FSM variable, so each call
					// sees the values as they are this frame.
					fsmVar.UpdateValue();
					this.parametersArray[i] = fsmVar.GetValue();
				}
				obj = this.cachedMethodInfo.Invoke(this.cachedBehaviour, this.parametersArray);
			}
			// The result is unboxed directly, so the method must return bool; ErrorCheck reports
			// any other return type.
			if((bool)obj)
			{
				Fsm.Event(this.trueEvent);
			}
			else
			{
				Fsm.Event(this.falseEvent);
			}
		}

		private bool DoCache()
		{
			// Falls back to searching the scene when the singleton is not set yet.
			if (global::DataClass.Instance == null)
			{
				this.cachedBehaviour = UnityEngine.Object.FindObjectOfType<global::DataClass>();
			}
			else
			{
				this.cachedBehaviour = global::DataClass.Instance;
			}
			if (this.cachedBehaviour == null)
			{
				this.errorString += "Behaviour is invalid!\n";
				base.Finish();
				return false;
			}
			
			this.cachedType = this.cachedBehaviour.GetType();
			// The public method is looked up by name only; its parameter types are read from the
			// found method afterwards.
			this.cachedMethodInfo = this.cachedType.GetMethod(this.methodName.Value);
			if (this.cachedMethodInfo == null)
			{
				this.errorString = this.errorString + "Method Name is invalid: " + this.methodName.Value + "\n";
				base.Finish();
				return false;
			}
			this.cachedParameterInfo = this.cachedMethodInfo.GetParameters();
			return true;

		}

		/// <summary>
		/// Checks run in order and the first failure is returned: lookup errors from DoCache, then
		/// the parameter count, then each parameter type, then the return type. An empty string
		/// means the action is valid. For example, a method taking two parameters with one FsmVar
		/// configured yields a message saying the method has 2 parameters and 1 was specified.
		/// </summary>
		public override string ErrorCheck()
		{
			this.errorString = string.Empty;
			this.DoCache();
			string result;
			if (!string.IsNullOrEmpty(this.errorString))
			{
				result = this.errorString;
			}
			else
			{
				if (this.parameters.Length != this.cachedParameterInfo.Length)
				{
					result = "Parameter count does not match method.\nMethod has " + this.cachedParameterInfo.Length + " parameters.\nYou specified " + this.parameters.Length + " paramaters.";
				}
				else
				{
					for (int i = 0; i < this.parameters.Length; i++)
					{
						FsmVar fsmVar = this.parameters[i];
						Type realType = fsmVar.RealType;
						Type parameterType = this.cachedParameterInfo[i].ParameterType;
						// Types must be the identical Type object, so a derived or convertible
						// type still counts as a mismatch; the message numbers parameters from 1.
						if (object.ReferenceEquals(realType, parameterType) == false)
						{
							return string.Concat(new object[]
							{
								"Parameters do not match method signature.\nParameter ",
								i + 1,
								" (",
								realType,
								") should be of type: ",
								parameterType
							});
						}
					}
					if (this.cachedMethodInfo.ReturnType != typeof(bool))
					{
						result = "Store Result is of the wrong type.\nIt should be of type: " + this.cachedMethodInfo.ReturnType;
					}
					else
					{
						result = string.Empty;
					}
				}
			}
			return result;
		}
	}
	
	/// <summary>
	/// 値チェックする
	/// </summary>
	[ActionCategory(ActionCategory.ScriptControl)]
	public class PMDataClassIntTest : FsmStateAction
	{
		private FsmObject behaviour;
		
		[Tooltip("Name of the method to call on the component")]
		public FsmString methodName;
		
		/// <summary>
		/// パラメータ
		/// </summary>
		[Tooltip("Method paramters. NOTE: these must match the method's signature!")]
		public FsmVar[] parameters;
		
		/// <summary>
		/// compareTo and sendEvent are parallel arrays edited as pairs, so sendEvent[i] belongs to
		/// compareTo[i].
		/// </summary>
		[CompoundArray("Int Switches", "Compare Int", "Send Event")]
		public FsmInt[] compareTo;

		/// <summary>
		/// イベント
		/// </summary>
		public FsmEvent[] sendEvent;
		
		[Tooltip("Repeat every frame.")]
		public bool everyFrame;
		
		private UnityEngine.Object cachedBehaviour;
		private Type cachedType;
		private MethodInfo cachedMethodInfo;
		private ParameterInfo[] cachedParameterInfo;
		private object[] parametersArray;
		private string errorString;
		
		/// <summary>
		/// State enter.
		/// </summary>
		public override void OnEnter()
		{
			this.parametersArray = new object[this.parameters.Length];
			this.DoMethodCall();
			if(!this.everyFrame)
			{
				base.Finish();
			}
		}
		
		/// <summary>
		/// State Update
		/// </summary>
		public override void OnUpdate()
		{
			this.DoMethodCall();
		}
		
		/// <summary>
		/// メソッドの実行
		/// </summary>
		private void DoMethodCall()
		{
			// As in the bool action, a changed singleton forces a new method lookup before the
			// call.
			if (this.cachedBehaviour != global::DataClass.Instance)
			{
				this.errorString = string.Empty;
				if (!this.DoCache())
				{
					Debug.LogError(this.errorString);
					base.Finish();
					return;
				}
			}
			// Mathod call result value
			object obj = null;
			if (this.cachedParameterInfo.Length == 0)
			{
				obj = this.cachedMethodInfo.Invoke(this.cachedBehaviour, null);
			}
			else
			{
				for (int i = 0; i < this.parameters.Length; i++)
				{
					FsmVar fsmVar = this.parameters[i];
					fsmVar.UpdateValue();
					this.parametersArray[i] = fsmVar.GetValue();
				}
				obj = this.cachedMethodInfo.Invoke(this.cachedBehaviour, this.parametersArray);
			}
			// Every entry is checked, so duplicate compare values send each of their events, and
			// nothing is sent when no value matches. A result of 2 with compareTo {1, 2} sends
			// sendEvent[1]. The cast unboxes, so the method must return int.
			for (int i = 0; i < compareTo.Length; i++) {
				if(compareTo[i].Value == (int)(obj))
				{
					Fsm.Event(sendEvent[i]);
				}
			}
		}
		
		private bool DoCache()
		{
			if (global::DataClass.Instance == null)
			{
				this.cachedBehaviour = UnityEngine.Object.FindObjectOfType<global::DataClass>();
			}
			else
			{
				this.cachedBehaviour = global::DataClass.Instance;
			}
			if (this.cachedBehaviour == null)
			{
				this.errorString += "Behaviour is invalid!\n";
				base.Finish();
				return false;
			}
			
			this.cachedType = this.cachedBehaviour.GetType();
			this.cachedMethodInfo = this.cachedType.GetMethod(this.methodName.Value);
			if (this.cachedMethodInfo == null)
			{
				this.errorString = this.errorString + "Method Name is invalid: " + this.methodName.Value + "\n";
				base.Finish();
				return false;
			}
			this.cachedParameterInfo = this.cachedMethodInfo.GetParameters();
			return true;
			
		}
		
		/// <summary>
		/// パラメータチェック
		/// </summary>
		/// <returns></returns>
		public override string ErrorCheck()
		{
			this.errorString = string.Empty;
			this.DoCache();
			string result;
			if (!string.IsNullOrEmpty(this.errorString))
			{
				result = this.errorString;
			}
			else
			{
				if (this.parameters.Length != this.cachedParameterInfo.Length)
				{
					result = "Parameter count does not match method.\nMethod has " + this.cachedParameterInfo.Length + " parameters.\nYou specified " + this.parameters.Length + " paramaters.";
				}
				else
				{
					for (int i = 0; i < this.parameters.Length; i++)
					{
						FsmVar fsmVar = this.parameters[i];
						Type realType = fsmVar.RealType;
						Type parameterType = this.cachedParameterInfo[i].ParameterType;
						if (object.ReferenceEquals(realType, parameterType) == false)
						{
							return string.Concat(new object[]
							                     {
								"Parameters do not match method signature.\nParameter ",
								i + 1,
								" (",
								realType,
								") should be of type: ",
								parameterType
							});
						}
					}
					// This action requires an int return type, where the bool variant requires
					// bool.
					if (this.cachedMethodInfo.ReturnType != typeof(int))
					{
						result = "Store Result is of the wrong type.\nIt should be of type: " + this.cachedMethodInfo.ReturnType;
					}
					else
					{
						result = string.Empty;
					}
				}
			}
			return result;
		}
	}
}
