/*
 * A menu item for choosing between story mode and unlimited waves for a mission, using a two-entry
 * submenu: index 1 is story and index 0 is unlimited. Controller and mouse input change that
 * choice only while this item is selected in its parent menu, and getItemValue reports the submenu
 * index. increaseItemValue and decreaseItemValue set whether unlimited mode counts as unlocked,
 * which changes only its dimming and the text shown under it. init fills the submenu, so it must
 * run before update or draw.
 */
using Microsoft.Xna.Framework;
using System;
namespace Spoids
{
internal class LevelModeMenuItem : MenuItem
{
	public int levelIndex;

	private static char[] text = "Select Mission Mode".ToCharArray();

	private static char[] storyText = "Story Mode".ToCharArray();

	private static char[] unlimitedWavesText = "Unlimited Waves".ToCharArray();

	private static char[] unlockText = "Locked: You must achieve at least a Gold medal on this mission to unlock.".ToCharArray();

	private static char[] unlock2Text = "Locked: You must achieve at least a Bronze medal on this mission to unlock.".ToCharArray();

	private static char[] storyDescription = "Complete missions and earn medals in story mode.".ToCharArray();

	private static char[] unlimitedDescription = "Destroy as many Spoids as possible in unlimited wave mode.".ToCharArray();

	/// <summary>
	/// Pulses between 0.8 and 1 in steps of 0.005 per update, so each direction takes forty
	/// updates.
	/// </summary>
	private float glowAlpha = 1f;

	private bool raiseGlow;

	private ScrollMenu choiceMenu;

	private bool infiniteModeUnlocked;

	public LevelModeMenuItem()
	{
		this.choiceMenu = new ScrollMenu();
	}

	public override void update(int milliseconds)
	{
		base.update(milliseconds);
		if (this.parentMenu.getSelectedIndex() != this.menuIndex)
		{
			return;
		}
		this.choiceMenu.getSelectedIndex();
		// The NEXT button moves to the previous item and PREV to the next. A move that fails plays
		// the rejection cue.
		if (Controller.getController1().buttonPressed(ControllerButton.VERTICAL_MENU_NEXT))
		{
			if (this.choiceMenu.moveToPrevItem())
			{
				XACTAudio.playCue("miniMenuMove");
			}
			else
			{
				XACTAudio.playCue("menuMoveBad");
			}
		}
		else if (Controller.getController1().buttonPressed(ControllerButton.VERTICAL_MENU_PREV))
		{
			if (this.choiceMenu.moveToNextItem())
			{
				XACTAudio.playCue("miniMenuMove");
			}
			else
			{
				XACTAudio.playCue("menuMoveBad");
			}
		}
		this.choiceMenu.update(milliseconds);
		if (this.raiseGlow)
		{
			// The exact comparisons work because Min and Max return the bound itself once it is
			// reached.
			this.glowAlpha = Math.Min(1f, this.glowAlpha + 0.005f);
			if (this.glowAlpha == 1f)
			{
				this.raiseGlow = false;
				return;
			}
		}
		else
		{
			this.glowAlpha = Math.Max(0.8f, this.glowAlpha - 0.005f);
			if (this.glowAlpha == 0.8f)
			{
				this.raiseGlow = true;
			}
		}
	}

    public override int getItemValue()
	{
		return this.choiceMenu.getSelectedIndex();
	}

    /// <summary>
    /// Returns the choice to story mode.
    /// </summary>
    public override void reset()
	{
		this.choiceMenu.setSelection(1);
	}

	/// <summary>
	/// Acts only when the mouse moved and this item is selected, inside a band 200 units wide. Y
	/// between -15 and +20 of drawLocation picks story, and between -70 and -40 picks unlimited,
	/// whether or not it is unlocked. A cue plays only if the choice changed.
	/// </summary>
	public override void handleMouseInput(Vector2 drawLocation, Vector2 mouseLocation)
	{
		if (!Controller.getController1().didMouseMove())
		{
			return;
		}
		if (this.parentMenu.getSelectedIndex() != this.menuIndex)
		{
			return;
		}
		int selectedIndex = this.choiceMenu.getSelectedIndex();
		if (mouseLocation.X > drawLocation.X - 100f && mouseLocation.X < drawLocation.X + 100f)
		{
			if (mouseLocation.Y > drawLocation.Y - 15f && mouseLocation.Y < drawLocation.Y + 20f)
			{
				this.choiceMenu.setSelection(1);
			}
			else if (mouseLocation.Y > drawLocation.Y - 5f - 65f && mouseLocation.Y < drawLocation.Y + 25f - 65f)
			{
				this.choiceMenu.setSelection(0);
			}
		}
		if (this.choiceMenu.getSelectedIndex() != selectedIndex)
		{
			XACTAudio.playCue("miniMenuMove");
		}
	}

	public override void init(Menu m, int index)
	{
		base.init(m, index);
		this.glowAlpha = 1f;
		this.raiseGlow = false;
		// Both entries get empty text, because this class draws the labels itself in draw.
		this.choiceMenu.init(0f, ScreenConstants.CENTER_OF_SCREEN, 50f, true);
		MenuItem menuItem = new CenteredMediumTextMenuItem();
		((CenteredMediumTextMenuItem)menuItem).init(this.choiceMenu, 0, StringConstants.emptyCharArray);
		this.choiceMenu.addMenuItem(menuItem);
		menuItem = new CenteredMediumTextMenuItem();
		((CenteredMediumTextMenuItem)menuItem).init(this.choiceMenu, 1, StringConstants.emptyCharArray);
		this.choiceMenu.addMenuItem(menuItem);
		this.choiceMenu.setSelection(1);
	}

	/// <summary>
	/// This range, -65 to +25, covers both of the bands used by handleMouseInput.
	/// </summary>
	public override bool isMouseHoveringOver(Vector2 drawLocation, Vector2 mouseLocation)
	{
		return mouseLocation.X >= drawLocation.X - 100f && mouseLocation.X <= drawLocation.X + 100f && mouseLocation.Y >= drawLocation.Y - 65f && mouseLocation.Y <= drawLocation.Y + 25f;
	}

    public override void increaseItemValue()
	{
		this.infiniteModeUnlocked = true;
	}

    public override void decreaseItemValue()
	{
		this.infiniteModeUnlocked = false;
	}

    public override void draw(Vector2 pos, Color c)
	{
		// Nothing is drawn when the item is fully transparent.
		if (c.A == 0)
		{
			return;
		}
		this.choiceMenu.setReferenceLocation(new Vector2(pos.X + 10f, pos.Y + 21f));
		Image.drawCentered("levelSelectMessageContainerLED", new Vector2(pos.X + 29f, pos.Y + 101f), new Vector2(210.6f, 31.5f), MathHelper.Pi, c * this.glowAlpha);
		Image.drawCentered("levelSelectMessageContainerLED", new Vector2(pos.X - 29f, pos.Y - 101f), new Vector2(210.6f, 31.5f), 0f, c * this.glowAlpha);
		Image.drawCentered("levelSelectUnreadMessagesContainer", pos, new Vector2(384.6f, 215.3f), c);
		for (int i = 0; i < 5; i++)
		{
			Image.drawCentered("levelSelectCircleLED", new Vector2(pos.X + 130f + (float)i * 4.5f, pos.Y + 97f), new Vector2(3f, 3f), 0f, c * this.glowAlpha);
			Image.drawCentered("levelSelectCircleLED", new Vector2(pos.X - 130f - (float)i * 4.5f, pos.Y - 97f), new Vector2(3f, 3f), 0f, c * this.glowAlpha);
		}
		StringToLargeTexture.drawCentered(LevelModeMenuItem.text, 0.8f, new Vector2(pos.X, pos.Y + 70f), true, c);
		this.choiceMenu.draw((float)c.A / 255f);
		StringToLargeTexture.drawCentered(LevelModeMenuItem.storyText, 0.65f, new Vector2(pos.X, pos.Y + 10f), true, c);
		// The chosen label is drawn twice more, scaled by hoverVisibilityAmount, to brighten it
		// over the base copy.
		if (this.choiceMenu.getSelectedIndex() == 1)
		{
			StringToLargeTexture.drawCentered(LevelModeMenuItem.storyText, 0.65f, new Vector2(pos.X, pos.Y + 10f), true, c * this.hoverVisibilityAmount);
			StringToLargeTexture.drawCentered(LevelModeMenuItem.storyText, 0.65f, new Vector2(pos.X, pos.Y + 10f), true, c * this.hoverVisibilityAmount);
		}
		// The arrow lines up with the Y of the submenu's last item.
		Image.draw("arrowRight", new Vector2(pos.X - 125f, this.choiceMenu.getSelectedItemLocation(this.choiceMenu.count() - 1).Y), new Vector2(30f, 44.25f), c * this.glowAlpha);
		Color color = c;
		if (!this.infiniteModeUnlocked)
		{
			color *= 0.3f;
		}
		StringToLargeTexture.drawCentered(LevelModeMenuItem.unlimitedWavesText, 0.65f, new Vector2(pos.X, pos.Y - 40f), true, color);
		// This is 1 when the item sits at the parent menu's reference Y and 0 one item spacing
		// away. Half a spacing gives 0.5, which is squared to darken the strip by 0.25 times
		// glowAlpha.
		float closenessToCenter = 1f - Math.Abs(pos.Y - this.parentMenu.referenceLocation.Y) / this.parentMenu.getDistanceBetweenItems();
		Image.drawCentered("blurSquare", new Vector2(pos.X, ScreenConstants.CENTER_Y - 180f), new Vector2(800f, 45f), 0f, Color.Black * (this.glowAlpha * closenessToCenter * closenessToCenter));
		// If unlocked, the unlimited description is shown; if locked, the gold message appears
		// except when levelIndex is 7, which shows the bronze message. Each text is drawn as a
		// black copy offset by (-2, -2) under the coloured copy.
		if (this.choiceMenu.getSelectedIndex() == 0)
		{
			if (this.infiniteModeUnlocked)
			{
				StringToLargeTexture.drawCentered(LevelModeMenuItem.unlimitedWavesText, 0.65f, new Vector2(pos.X, pos.Y - 40f), true, color * this.hoverVisibilityAmount);
				StringToLargeTexture.drawCentered(LevelModeMenuItem.unlimitedWavesText, 0.65f, new Vector2(pos.X, pos.Y - 40f), true, color * this.hoverVisibilityAmount);
				StringToSmallTexture.drawCentered(LevelModeMenuItem.unlimitedDescription, 1f, true, new Vector2(pos.X - 2f, pos.Y - 167f), Color.Black);
				StringToSmallTexture.drawCentered(LevelModeMenuItem.unlimitedDescription, 1f, true, new Vector2(pos.X, pos.Y - 165f), c);
				return;
			}
			if (this.levelIndex != 7)
			{
				StringToSmallTexture.drawCentered(LevelModeMenuItem.unlockText, 1f, true, new Vector2(pos.X - 2f, pos.Y - 167f), Color.Black);
				StringToSmallTexture.drawCentered(LevelModeMenuItem.unlockText, 1f, true, new Vector2(pos.X, pos.Y - 165f), c);
				return;
			}
			StringToSmallTexture.drawCentered(LevelModeMenuItem.unlock2Text, 1f, true, new Vector2(pos.X - 2f, pos.Y - 167f), Color.Black);
			StringToSmallTexture.drawCentered(LevelModeMenuItem.unlock2Text, 1f, true, new Vector2(pos.X, pos.Y - 165f), c);
			return;
		}
		else
		{
			StringToSmallTexture.drawCentered(LevelModeMenuItem.storyDescription, 1f, true, new Vector2(pos.X - 2f, pos.Y - 167f), Color.Black);
			StringToSmallTexture.drawCentered(LevelModeMenuItem.storyDescription, 1f, true, new Vector2(pos.X, pos.Y - 165f), c);
		}
	}
}
}
