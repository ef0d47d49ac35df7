/*
 * Gives draggable level pieces starting positions in a fixed row of slot objects: Init hides the
 * slots and restarts at the first one, and each AddItem moves a piece to the next slot and records
 * it as that piece's origin.
 */
using UnityEngine;

public class tLQInventory : MonoBehaviour
{

	public void Init()
	{
		this.m_nextIndex = 0;
		for (int i = 0; i < this.m_items.Length; i++)
		{
			this.m_items[i].SetActiveRecursively(false);
		}
	}

	public static tLQInventory Get()
	{
		return tLQInventory.s_instance;
	}

	private void Awake()
	{
		tLQInventory.s_instance = this;
	}

	public void AddItem(tLQObj obj)
	{
		obj.transform.position = this.m_items[this.m_nextIndex].transform.position;
		obj.SetOrigin();
		this.m_nextIndex++;
	}

	public void RemoveItem(tLQObj obj)
	{
	}

	public GameObject[] m_items;

	private int m_nextIndex;

	private static tLQInventory s_instance = null;
}
