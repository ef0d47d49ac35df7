/*
 * Level piece and grid cell built on the button class: Setup decides from the piece type whether
 * it can be dragged or receive drops, and the game manager drives its grid position, 45-degree
 * rotation, laser lit state and animations. Lighting is two-phase: the beam trace sets a temporary
 * flag and ApplyLit commits it, animating only on a change.
 */
using UnityEngine;

public class tLQObj : tButton
{

	public tLQObj.eObjType GetObjType()
	{
		return this.m_objType;
	}

	public int GetGridX()
	{
		return this.m_gridX;
	}

	public int GetGridY()
	{
		return this.m_gridY;
	}

	public int GetRotation()
	{
		return this.m_rotation;
	}

	public bool IsDragable()
	{
		return this.m_bDragable;
	}

	public bool IsDropable()
	{
		return this.m_bDropable;
	}

	public bool IsLit()
	{
		return this.m_bLit;
	}

	public bool LaserActive()
	{
		return this.m_bLaserActive;
	}

	public void InInventory(bool bIn)
	{
		this.m_bInInventory = bIn;
	}

	public bool AnimFinished()
	{
		// A piece without an Animation always counts as finished, so it never holds up the intro.
		return this.m_animObj == null || !this.m_animObj.IsPlaying(this.m_playingAnim);
	}

	public void SetGridPos(int x, int y)
	{
		this.m_gridX = x;
		this.m_gridY = y;
	}

	private void FixedUpdate()
	{
		if (this.m_bDragable)
		{
			if (this.m_bInInventory)
			{
				// Inventory pieces wobble between -45 and +45 degrees following a sine of a timer
				// that advances 2 per second; once placed, they sit at zero rotation.
				this.m_rotTimer += Time.deltaTime * 2f;
				float wobble = Mathf.Sin(this.m_rotTimer);
				float z = wobble * 45f;
				base.transform.localRotation = Quaternion.Euler(0f, 0f, z);
			}
			else
			{
				base.transform.localRotation = Quaternion.Euler(0f, 0f, 0f);
			}
		}
	}

	public void Setup(bool bEditor)
	{
		base.name = "Target";
		switch (this.m_objType)
		{
		case tLQObj.eObjType.Cell:
			this.m_bDragable = false;
			this.m_bDropable = true;
			break;
		case tLQObj.eObjType.Mirror:
		case tLQObj.eObjType.Splitter:
		case tLQObj.eObjType.DoubleMirror:
		case tLQObj.eObjType.Prism:
			this.m_bDragable = true;
			this.m_bDropable = false;
			break;
		default:
			this.m_bDragable = false;
			this.m_bDropable = false;
			break;
		}
		// In the editor every piece can be dragged and none receives drops; in play mode these
		// flags follow the type rules above and the piece stays hidden until it is shown.
		if (bEditor)
		{
			this.m_bCanDrag = true;
			this.m_bCanReceive = false;
		}
		else
		{
			this.m_bCanDrag = this.m_bDragable;
			this.m_bCanReceive = this.m_bDropable;
			this.Show(false);
		}
		this.m_bLaserActive = false;
	}

	public void Pressed(Vector3 mousePos)
	{
		tSound.Get().PlayLevelSFX(tLevelSound.eSfx.WhatsAppNotify, tSound.Priority.Med);
		// Keeps the grab offset so that Dragging moves the piece without snapping its centre to
		// the mouse.
		this.m_offsetFromMouse = mousePos - base.transform.position;
		this.m_wasOnTarget = this.m_onTarget;
		this.RemoveFromTarget();
		this.InInventory(false);
	}

	public void Dragging(Vector3 mousePos)
	{
		Vector3 position = mousePos - this.m_offsetFromMouse;
		// Pieces dragged above y = 7 use a different depth from those lower down.
		if (position.y > 7f)
		{
			position.z = -0.2f;
		}
		else
		{
			position.z = -0.1f;
		}
		base.transform.position = position;
	}

	public void Released()
	{
	}

	public void Show(bool bShow)
	{
		base.gameObject.SetActiveRecursively(bShow);
	}

	public void Rotate(int direction)
	{
		tSound.Get().PlayLevelSFX(tLevelSound.eSfx.WhatsAppClose, tSound.Priority.Med);
		this.SetRotation(this.m_rotation + direction);
	}

	public void SetRotation(int rot)
	{
		// The & 7 wraps the rotation into 0 to 7; for example, Rotate(-1) from 0 gives 7. Each
		// step is 45 degrees, applied as a negative Z angle.
		this.m_rotation = (rot & 7);
		GameObject rotateTarget = (this.m_rotateObj != null) ? this.m_rotateObj : base.gameObject;
		rotateTarget.transform.localRotation = Quaternion.Euler(new Vector3(0f, 0f, -this.m_rotation * 45f));
	}

	public void SetLitTemp(bool bLit)
	{
		this.m_bLitTemp = bLit;
	}

	public bool ApplyLit()
	{
		bool result = false;
		// Returns true only when the piece switches from unlit to lit, which is what triggers the
		// connection sound.
		if (this.m_bLit != this.m_bLitTemp)
		{
			this.m_bLit = this.m_bLitTemp;
			if (this.m_bLit)
			{
				result = true;
				this.m_animObj.Play("TriggeredByLazer");
			}
			else
			{
				this.m_animObj.Play("Off");
			}
		}
		return result;
	}

	public override bool CanClick()
	{
		return tLQGameManager.Get().InputAllowed();
	}

	public void PlayInactiveAnim()
	{
		string anim = null;
		switch (this.m_objType)
		{
		case tLQObj.eObjType.Laser:
			anim = "Inactivelazer";
			break;
		case tLQObj.eObjType.Bulb:
		case tLQObj.eObjType.Bomb:
			anim = "Inactive";
			break;
		}
		if (anim != null)
		{
			this.PlayAnim(anim);
		}
		this.m_bLaserActive = false;
	}

	public void PlayActivateAnim()
	{
		string anim = null;
		switch (this.m_objType)
		{
		case tLQObj.eObjType.Laser:
			anim = "PowerUp";
			break;
		case tLQObj.eObjType.Bulb:
			anim = "Up";
			break;
		case tLQObj.eObjType.Bomb:
			anim = "Open";
			break;
		}
		if (anim != null)
		{
			this.PlayAnim(anim);
		}
		this.m_bLaserActive = false;
	}

	public void PlayActiveAnim()
	{
		string anim = null;
		switch (this.m_objType)
		{
		case tLQObj.eObjType.Laser:
			anim = "LazerShoot";
			break;
		case tLQObj.eObjType.Bulb:
			anim = "Active";
			break;
		case tLQObj.eObjType.Bomb:
			anim = "Active";
			break;
		}
		if (anim != null)
		{
			this.PlayAnim(anim);
		}
		this.m_bLaserActive = true;
	}

	public void PlayDisarmAnim()
	{
		string anim = null;
		if (this.m_objType == tLQObj.eObjType.Bomb)
		{
			anim = "InactiveEnd";
		}
		if (anim != null)
		{
			this.PlayAnim(anim);
		}
		this.m_bLaserActive = false;
	}

	public void PlayAnim(string anim)
	{
		if (this.m_animObj != null)
		{
			this.m_playingAnim = anim;
			this.m_animObj.Play(anim);
		}
	}

	public tLQObj.eObjType m_objType = tLQObj.eObjType.None;

	public Animation m_animObj;

	public GameObject m_rotateObj;

	private bool m_bDragable;

	private bool m_bDropable;

	private int m_gridX;

	private int m_gridY;

	private int m_rotation;

	private bool m_bLitTemp;

	private bool m_bLit;

	private bool m_bLaserActive;

	private bool m_bInInventory;

	private float m_rotTimer;

	private string m_playingAnim;

	private Vector3 m_offsetFromMouse;

	/// <summary>
	/// None is -1 so that Cell starts at 0, which lets these values index the prefab array
	/// directly.
	/// </summary>
	public enum eObjType
	{
		None = -1,
		Cell,
		Laser,
		Bulb,
		Wall,
		Mirror,
		Splitter,
		DoubleMirror,
		Prism,
		Bomb,
		Debris,
		Beam,
		Floor,
		Max
	}

}
