using UnityEngine;

/// <summary>
/// An editor handle of a level controller. With a placement parent, each axis with an alignment
/// snaps the handle against the parent's box (a unit cube in the parent's space): Center in the
/// middle, LeftIn/RightIn just inside the low/high side, LeftOut/RightOut just outside it.
/// </summary>
[ExecuteInEditMode]
public class RemoteControl : MonoBehaviour {

	public ControllerGeneric controller;
	public Vector3 scale = Vector3.one;
	public bool manualScale = false;
	public bool destroyable = true;
	public bool duplicable = true;
	
	public BoxAlignment alignX = BoxAlignment.None;
	public BoxAlignment alignY = BoxAlignment.None;
	public BoxAlignment alignZ = BoxAlignment.None;
	
	RemoteControl placementParent;
	
	void Update () {
		if(placementParent != null)
		{
			SetPosition(transform.position);
		}
	}
	
	public void SetPlacementParent(RemoteControl parent)
	{
		placementParent = parent;
	}
	
	public void SetPosition(Vector3 position)
	{
		if(placementParent != null)
		{
			Transform box = placementParent.transform;
			Vector3 local = box.InverseTransformPoint(position);
			Vector3 boxScale = box.lossyScale;
			local.x = Align(alignX, local.x, scale.x / 2 / boxScale.x);
			local.y = Align(alignY, local.y, scale.y / 2 / boxScale.y);
			local.z = Align(alignZ, local.z, scale.z / 2 / boxScale.z);
			position = box.TransformPoint(local);
		}
		transform.position = position;
	}
	
	float Align(BoxAlignment alignment, float value, float halfSize)
	{
		switch(alignment)
		{
			case BoxAlignment.Center: return 0;
			case BoxAlignment.LeftIn: return -0.5f + halfSize;
			case BoxAlignment.LeftOut: return -0.5f - halfSize;
			case BoxAlignment.RightIn: return 0.5f - halfSize;
			case BoxAlignment.RightOut: return 0.5f + halfSize;
		}
		return value;
	}
}
