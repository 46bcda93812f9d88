// Stand-ins for the vehicle assets (the car camera, the police AI, the car controller, the traffic
// AI) and for DOTween's camera shake. There is no physics or rendering here: the cameras and the
// police AI keep their target, the rest is empty.
using UnityEngine;

public class RCCCarCamera : MonoBehaviour
{
    public Transform target;
    public void DelayedStart(Transform player) => target = player;
}

public class SmartAICar : MonoBehaviour
{
    public Transform target;
    public void DelayedStart(Transform player) => target = player;
}

public class CarControllerV2 : MonoBehaviour { }

public class TSTrafficAI : MonoBehaviour { }

namespace DG.Tweening
{
    public static class ShortcutExtensions
    {
        public static void DOShakePosition(this Transform target, float duration, float strength, int vibrato, float randomness) { }
    }
}
