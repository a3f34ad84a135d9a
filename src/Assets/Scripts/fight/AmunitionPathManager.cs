/*
 * Builds one fixed set of slash-separated child paths into a rigged model's hierarchy, in the form
 * Transform.Find accepts, and hands that set out on request.
 */
using UnityEngine;

public class AmunitionPathManager {

    private AmunitionPath amunitionPath;

	public AmunitionPathManager ()
	{
		this.amunitionPath = new AmunitionPath ();
		
		amunitionPath.head = "Dummy001/Group001/CATRigHub001/CATRigSpine1/CATRigSpine2/CATRigHub002/CATRigSpine1 1/CATRigSpine2 1/CATRigHub003/Object007";
		amunitionPath.shoulder_l = "Dummy001/Group001/CATRigHub001/CATRigSpine1/CATRigSpine2/CATRigHub002/CATRigLArmCollarbone/Object036";
		amunitionPath.shoulder_r = "Dummy001/Group001/CATRigHub001/CATRigSpine1/CATRigSpine2/CATRigHub002/CATRigRArmCollarbone/Object010";
		amunitionPath.body = "Object012";
		
		amunitionPath.arm_l = "Dummy001/Group001/CATRigHub001/CATRigSpine1/CATRigSpine2/CATRigHub002/CATRigLArmCollarbone/CATRigLArm1/CATRigLArm21/CATRigLArm22/Object035";
		amunitionPath.arm_r = "Dummy001/Group001/CATRigHub001/CATRigSpine1/CATRigSpine2/CATRigHub002/CATRigRArmCollarbone/CATRigRArm1/CATRigRArm21/CATRigRArm22/Object013";
		amunitionPath.legs = "Dummy001/Group001/Object037";

	}
	
	/// <summary>
	/// Returns the same instance on every call, so a caller that edits a path changes it for every
	/// later caller.
	/// </summary>
	public AmunitionPath getAmunitionPath()
	{
		return amunitionPath;
	}
}
