using UnityEngine;

/// <summary>
/// Put on the first scene's starter object: marks that the game went through its first scene.
/// </summary>
public class StartFlag : MonoBehaviour
{
  public static bool isStart;

  void Awake()
  {
    isStart = true;
  }
}
