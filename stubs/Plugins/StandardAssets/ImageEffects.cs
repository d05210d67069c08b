// Stands in for Unity's Standard Assets image effects, which render nothing here.
using UnityEngine;

namespace UnityStandardAssets.ImageEffects
{
	public class ScreenSpaceAmbientOcclusion : MonoBehaviour
	{
		public enum SSAOSamples
		{
			Low = 0,
			Medium = 1,
			High = 2,
		}

		public SSAOSamples m_SampleCount = SSAOSamples.Medium;
	}

	public class AntialiasingAsPostEffect : MonoBehaviour
	{
	}

	public class DepthOfFieldDeprecated : MonoBehaviour
	{
		public float focalZDistance;
		public float focalPoint = 1f;
		public Transform objectFocus;
	}
}
