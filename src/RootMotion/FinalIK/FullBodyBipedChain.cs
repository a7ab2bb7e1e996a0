/*
 * Serializable enum naming four limb chains: both arms and both legs.
 */
using UnityEngine;

namespace RootMotion.FinalIK {
	[System.Serializable]
	public enum FullBodyBipedChain {
		LeftArm, RightArm, LeftLeg, RightLeg
	}
}
