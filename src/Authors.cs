/*
 * Shows or hides a background renderer and back button together, and forwards updates to that
 * button.
 */
using UnityEngine;

public class Authors : MonoBehaviour
{
    
	public MeshRenderer authorsBg;
	public dGuiSimpleButton backBtn;
	public Authors ()
	{
	}
	
	public bool Visible
	{
		set
		{
			authorsBg.enabled = value;
			backBtn.Visible = value;
		}
	}
	
	public void Enter ()
	{
		Visible = true;
	}
	
	public void Leave ()
	{
		Visible = false;
	}
	
	/// <summary>
	/// Unity does not call this itself, so the owning code must call it.
	/// </summary>
	public void MyUpdate ()
	{
		backBtn.MyUpdate ();
	}
	
}
