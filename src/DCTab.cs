using UnityEngine;

// A tab group: only the selected tab is active.
public class DCTab : MonoBehaviour
{
  public GameObject[] tabs;

  public void TabSelect( int index )
  {
    for( int i = 0; i < tabs.Length; i++ )
      tabs[i].SetActive( i == index );
  }
}
