/*
 * Wraps a scrolling window menu as one item. The tab is updated only while this item is selected,
 * and it is drawn at the item's position with the colour's alpha turned into 0–1 (times 1/255).
 */
using Microsoft.Xna.Framework;
namespace Spoids
{
internal class InboxTabMenuItem : MenuItem
{
	private WindowedScrollMenu tab;

	public void init(Menu m, int index, WindowedScrollMenu t)
	{
		base.init(m, index);
		this.dynamic = true;
		this.tab = t;
	}

	public override void update(int milliseconds)
	{
		base.update(milliseconds);
		if (this.parentMenu.getSelectedIndex() == this.menuIndex)
		{
			this.tab.update(milliseconds);
		}
	}

	public override void draw(Vector2 pos, Color c)
	{
		this.tab.setReferenceLocation(pos);
		this.tab.draw((float)c.A * 0.003921569f);
	}

	public WindowedScrollMenu getTab()
	{
		return this.tab;
	}
}
}
