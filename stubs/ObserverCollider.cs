// Working replacement for the touch library's observer pattern: an ObserverCollider raises TouchDown and TouchUp
// from the OnMouseDown and OnMouseUp that the engine sends when its collider is touched.
using UnityEngine;

public delegate void ObserverColliderTouchEventHandler(ObserverTouch source);

public class ObserverTouch {
	public ObserverCollider TouchCollider;
}

public class ObserverCollider : MonoBehaviour {
	public event ObserverColliderTouchEventHandler TouchDown;
	public event ObserverColliderTouchEventHandler TouchUp;

	void OnMouseDown() { TouchDown?.Invoke(new ObserverTouch { TouchCollider = this }); }
	void OnMouseUp() { TouchUp?.Invoke(new ObserverTouch { TouchCollider = this }); }
}
