/*
 * Serializable enum naming nine effectors: body, shoulders, thighs, hands, feet.
 */
using UnityEngine;

namespace RootMotion.FinalIK {
	[System.Serializable]
	public enum FullBodyBipedEffector {
		Body, LeftShoulder, RightShoulder, LeftThigh, RightThigh, LeftHand, RightHand, LeftFoot, RightFoot
	}
}
