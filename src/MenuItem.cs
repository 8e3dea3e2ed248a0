/*
 * Base class for a menu entry: it holds its index and owning menu and fades a hover highlight in
 * and out. By default it draws its index as text and ignores mouse and value input, which
 * subclasses can override. init supplies the owning menu and index.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input.Touch;
using Microsoft.Xna.Framework.Input;

namespace Spoids
{
	internal class MenuItem
	{
		public int menuIndex;
		public float width, height;
		protected Menu parentMenu;
		protected bool dynamic;
		
		public bool mouseHoveringOver;
		
		public bool increasingHoverVisibility;
		public float hoverVisibilityAmount;
		
		public MenuItem ()
		{
			dynamic = false;
			height = 0;
			width = 0;
			mouseHoveringOver = false;
			hoverVisibilityAmount = 0;
		}
		
		public virtual void init(Menu m, int index){
			parentMenu = m;
			menuIndex = index;
		}
		
		/// <summary>
		/// While the item is hovered, the flag is set again on each update, so the amount climbs by
		/// 0.2 to reach 1 in five updates and stays there. Once hovering stops, it drops by 0.2 per
		/// update to 0.
		/// </summary>
		public virtual void update(int milliseconds){
			if(mouseHoveringOver){
				increasingHoverVisibility = true;
			}
			
			if(increasingHoverVisibility){
				hoverVisibilityAmount = Math.Min(1, hoverVisibilityAmount+0.2f);
				if(hoverVisibilityAmount >= 1){
					increasingHoverVisibility = false;
				}
			}else{
				hoverVisibilityAmount = Math.Max(0, hoverVisibilityAmount-0.2f);
			}
		}
		
		/// <summary>
		/// Draws a simple, small menu item
		/// </summary>
		/// <param name="pos">
		/// A <see cref="Vector2"/>
		/// </param>
		/// <param name="c">
		/// A <see cref="Color"/>
		/// </param>
		public virtual void draw(Vector2 pos, Color c){
			Font.draw("Fonts/Font16", this.menuIndex.ToString(), pos, c);
		}
		
		public bool isDynamic(){
			return this.dynamic;
		}
		
		/// <summary>
		/// The base item never reports hover, so its highlight stays at zero unless
		/// setMouseHoveringOver is called.
		/// </summary>
		public virtual bool isMouseHoveringOver(Vector2 drawLocation, Vector2 mouseLocation){
			return false;
		}
		
		public virtual void handleMouseInput(Vector2 drawLocation, Vector2 mouseLocation){}
		
		public void setMouseHoveringOver(bool isHovering){
			this.mouseHoveringOver = isHovering;
		}
		
		public virtual void increaseItemValue(){}
		
		public virtual void decreaseItemValue(){}
		
		public virtual void setItemValue(int val){}
		
		public virtual int getItemValue(){
			return 0;
		}
		
		public virtual void reset(){}
	}
}
