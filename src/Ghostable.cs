/*
 * Swaps the MeshRenderer material for a ghost material and back, remembering the original; the
 * ghosted flag makes repeated Ghost or UnGhost calls do nothing.
 */
using UnityEngine;

public class Ghostable : MonoBehaviour {
	private Material unghostedMat;
	private bool ghosted;

	public void Ghost (Material ghostMat)
	{
		if (!ghosted)
		{
			MeshRenderer meshRenderer = GetComponent<MeshRenderer>();
			unghostedMat = meshRenderer.material;
			meshRenderer.material = ghostMat;
			ghosted = true;
		}
	}
	public void UnGhost ()
	{
		if (ghosted)
		{
			MeshRenderer meshRenderer = GetComponent<MeshRenderer>();
			meshRenderer.material = unghostedMat;
			ghosted = false;
		}
	}
}
