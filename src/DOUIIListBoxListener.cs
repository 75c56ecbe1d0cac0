/// <summary>
/// Requires a single method, OnClickListItem, taking one DOUIListItem.
/// </summary>
public interface DOUIIListBoxListener
{
	void OnClickListItem(DOUIListItem item);
}
