using System;

/// <summary>
/// Small notifiers: handlers subscribe to OnAction, doAction raises it with the values.
/// </summary>
[Serializable]
public class DCAction<T1>
{
  public event Action<T1> OnAction;

  public void doAction( T1 a )
  {
    if ( OnAction != null ) OnAction( a );
  }
}

[Serializable]
public class DCAction<T1, T2>
{
  public event Action<T1, T2> OnAction;

  public void doAction( T1 a, T2 b )
  {
    if ( OnAction != null ) OnAction( a, b );
  }
}

[Serializable]
public class DCAction<T1, T2, T3>
{
  public event Action<T1, T2, T3> OnAction;

  public void doAction( T1 a, T2 b, T3 c )
  {
    if ( OnAction != null ) OnAction( a, b, c );
  }
}
