using UnityEngine;

[System.Serializable]
public class Change_Shader : MonoBehaviour
{
	public Shader[] shaders;

	/// <summary>
	/// Switches this object's renderer to the shader at that index of shaders.
	/// </summary>
	public virtual void Set_Shader (int index)
	{
		GetComponent<Renderer>().material.shader = shaders[index];
	}
}
