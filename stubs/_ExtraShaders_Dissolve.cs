// Stand-in for the dissolve shader package's script: while enabled, m_fTime rises from 0 toward 1 over a
// second, as the dissolve of the body's material runs.
using UnityEngine;

public class _ExtraShaders_Dissolve : MonoBehaviour
{
	public float m_fTime;

	void Update()
	{
		m_fTime = Mathf.Clamp01(m_fTime + Time.deltaTime);
	}
}
