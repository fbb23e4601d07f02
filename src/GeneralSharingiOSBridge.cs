using UnityEngine;

#if UNITY_IOS
public class GeneralSharingiOSBridge : MonoBehaviour
{
}
#endif
