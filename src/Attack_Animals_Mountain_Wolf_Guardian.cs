using UnityEngine;

/// <summary>
/// A guardian wolf that fights as the wild one does; its Remote plays jump_Start_Animation once per
/// status.
/// </summary>
[System.Serializable]
public class Attack_Animals_Mountain_Wolf_Guardian : Attack_Animals_Wild_Wolf_Guardian
{
	public AnimationClip jump_Start_Animation;
}
