/*
 * No-op header and item click handlers shared by every list box part; subclasses override the ones
 * they react to.
 */
using UnityEngine;

public class DOUIListBoxControl : MonoBehaviour, DOUIIListBoxListener
{
	#region Listener interface
	public virtual void OnClickListHeader(bool activate)
	{	
	}

	public virtual void OnClickListItem(DOUIListItem item)
	{	
	}
	#endregion
}
