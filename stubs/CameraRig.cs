// Stand-in for the camera rig scripts (CameraControl and Standard Assets' SmoothFolloww), which are
// not rebuilt here: components that can only be enabled and disabled.
using UnityEngine;

public class CameraControl : MonoBehaviour { }

namespace UnityStandardAssets.Utility
{
	public class SmoothFolloww : MonoBehaviour { }
}
