/*
 * Base row component whose size only subclasses may set.
 */
using UnityEngine;

public class ListItemContainer : MonoBehaviour
{
	public virtual int width
	{
		get;
		protected set;
	}

	public virtual int height
	{
		get;
		protected set;
	}
}
