// Stand-ins for outside plug-ins: Unity Standard Assets (CarUserControl, SmoothFollow), the on-screen
// joystick (set by the host's touch input), the in-app store (always answers unpaid) and PlayerPrefsX.
using UnityEngine;

namespace UnityStandardAssets.Vehicles.Car
{
	public class CarUserControl : MonoBehaviour { }
}

public class SmoothFollow : MonoBehaviour
{
	public Transform target;
	public float distance, height;
}

public class JoystickCircle : MonoBehaviour
{
	public float outputAngleRad, outputForce;
}

public class GSF_InAppController
{
	public static readonly GSF_InAppController Instance = new GSF_InAppController();

	public void BuyInAppProduct(int productIndex)
	{
		Debug.Log("Store: product " + productIndex + " not bought, the purchase was not made");
	}
}

public static class PlayerPrefsX
{
	public static bool GetBool(string key) { return PlayerPrefs.GetInt(key) == 1; }
}
