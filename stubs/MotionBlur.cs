// A stand-in for the Standard Assets MotionBlur image effect: no rendering, enabled is the switch.
public class MotionBlur : UnityEngine.MonoBehaviour {
}
