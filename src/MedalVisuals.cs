/*
 * Static medal renderer. init builds four tiers (bronze, silver, gold, platinum), each with a
 * large and a small set of four layered images: centre, inner line, outer line and thick line.
 * update turns three shared spin angles, one per ring layer. draw and drawSmall stack the centre
 * unrotated and the three rings at those angles, tinted grey by glowAmount and scaled by alpha.
 * init must run before drawing, or the image slots are still empty. Every medal on screen shares
 * the same angles, so update should run once per frame.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;

namespace Spoids
{
	internal class MedalVisuals
	{
		/// <summary>
		/// Indexed [tier][layer]. Tier follows medalNames order and layer runs centre, inner line,
		/// outer line, thick line.
		/// </summary>
		private static ImageInfo[][] medalImages = new ImageInfo[][]
		{
			new ImageInfo[4],
			new ImageInfo[4],
			new ImageInfo[4],
			new ImageInfo[4]
		};
		private static ImageInfo[][] smallMedalImages = new ImageInfo[][]
		{
			new ImageInfo[4],
			new ImageInfo[4],
			new ImageInfo[4],
			new ImageInfo[4]
		};
		private static ImageInfo noMedalCenter;
		/// <summary>
		/// Image names are formed as tier name + layer name, with "Small" added for the small set.
		/// </summary>
		private static string[] medalNames = new string[]
		{
			"bronze",
			"silver",
			"gold",
			"platinum"
		};
		/// <summary>
		/// Rotations of the inner, outer and thick ring layers, in that order.
		/// </summary>
		private static float[] spinAngles = new float[3];
		public static void init()
		{
			for(int i = 0; i < 4; i++)
			{
				MedalVisuals.medalImages[i][0] = Image.getImageInfo(MedalVisuals.medalNames[i] + "MedalCenter");
				MedalVisuals.medalImages[i][1] = Image.getImageInfo(MedalVisuals.medalNames[i] + "MedalInnerLine");
				MedalVisuals.medalImages[i][2] = Image.getImageInfo(MedalVisuals.medalNames[i] + "MedalOutterLine");
				MedalVisuals.medalImages[i][3] = Image.getImageInfo(MedalVisuals.medalNames[i] + "MedalThickLine");
				MedalVisuals.smallMedalImages[i][0] = Image.getImageInfo(MedalVisuals.medalNames[i] + "MedalCenterSmall");
				MedalVisuals.smallMedalImages[i][1] = Image.getImageInfo(MedalVisuals.medalNames[i] + "MedalInnerLineSmall");
				MedalVisuals.smallMedalImages[i][2] = Image.getImageInfo(MedalVisuals.medalNames[i] + "MedalOutterLineSmall");
				MedalVisuals.smallMedalImages[i][3] = Image.getImageInfo(MedalVisuals.medalNames[i] + "MedalThickLineSmall");
			}
			MedalVisuals.noMedalCenter = Image.getImageInfo("noMedalCenterSmall");
		}
		public static void update(int milliseconds)
		{
			// Each angle moves a fixed step per call and wraps into 0 to 2π. A full turn takes
			// about 126, 157 and 180 calls for the three layers, and the second layer turns the
			// other way.
			MedalVisuals.spinAngles[0] += 0.05f;
			if(MedalVisuals.spinAngles[0] > MathHelper.TwoPi)
			{
				MedalVisuals.spinAngles[0] -= MathHelper.TwoPi;
			}
			MedalVisuals.spinAngles[1] -= 0.04f;
			if(MedalVisuals.spinAngles[1] < 0f)
			{
				MedalVisuals.spinAngles[1] += MathHelper.TwoPi;
			}
			MedalVisuals.spinAngles[2] += 0.035f;
			if(MedalVisuals.spinAngles[2] > MathHelper.TwoPi)
			{
				MedalVisuals.spinAngles[2] -= MathHelper.TwoPi;
			}
		}
        public static void draw(MedalType type, Vector2 pos, float scale, float glowAmount, float alpha)
		{
			// A NONE medal is drawn with the full platinum image set.
			if(type == MedalType.NONE)
			{
				// The tint is grey at glowAmount for each channel, multiplied by alpha. The base
				// image is 289 units across before scale.
				Image.drawCentered(MedalVisuals.medalImages[3][0], pos, new Vector2(289f * scale, 289f * scale), 0f, new Color(glowAmount, glowAmount, glowAmount) * alpha);
				Image.drawCentered(MedalVisuals.medalImages[3][1], pos, new Vector2(289f * scale, 289f * scale), MedalVisuals.spinAngles[0], new Color(glowAmount, glowAmount, glowAmount) * alpha);
				Image.drawCentered(MedalVisuals.medalImages[3][2], pos, new Vector2(289f * scale, 289f * scale), MedalVisuals.spinAngles[1], new Color(glowAmount, glowAmount, glowAmount) * alpha);
				Image.drawCentered(MedalVisuals.medalImages[3][3], pos, new Vector2(289f * scale, 289f * scale), MedalVisuals.spinAngles[2], new Color(glowAmount, glowAmount, glowAmount) * alpha);
				return;
			}
			// (int)type picks the tier row, so any type other than NONE must map to 0 to 3.
			Image.drawCentered(MedalVisuals.medalImages[(int)type][0], pos, new Vector2(289f * scale, 289f * scale), 0f, new Color(glowAmount, glowAmount, glowAmount) * alpha);
			Image.drawCentered(MedalVisuals.medalImages[(int)type][1], pos, new Vector2(289f * scale, 289f * scale), MedalVisuals.spinAngles[0], new Color(glowAmount, glowAmount, glowAmount) * alpha);
			Image.drawCentered(MedalVisuals.medalImages[(int)type][2], pos, new Vector2(289f * scale, 289f * scale), MedalVisuals.spinAngles[1], new Color(glowAmount, glowAmount, glowAmount) * alpha);
			Image.drawCentered(MedalVisuals.medalImages[(int)type][3], pos, new Vector2(289f * scale, 289f * scale), MedalVisuals.spinAngles[2], new Color(glowAmount, glowAmount, glowAmount) * alpha);
		}
        public static void drawSmall(MedalType type, Vector2 pos, float scale, float glowAmount, float alpha)
		{
			// The small NONE medal uses the separate noMedalCenter image in the middle, with
			// platinum rings around it.
			if(type == MedalType.NONE)
			{
				// Small medals are 72 units across before scale.
				Image.drawCentered(MedalVisuals.noMedalCenter, pos, new Vector2(72f * scale, 72f * scale), 0f, new Color(glowAmount, glowAmount, glowAmount) * alpha);
				Image.drawCentered(MedalVisuals.smallMedalImages[3][1], pos, new Vector2(72f * scale, 72f * scale), MedalVisuals.spinAngles[0], new Color(glowAmount, glowAmount, glowAmount) * alpha);
				Image.drawCentered(MedalVisuals.smallMedalImages[3][2], pos, new Vector2(72f * scale, 72f * scale), MedalVisuals.spinAngles[1], new Color(glowAmount, glowAmount, glowAmount) * alpha);
				Image.drawCentered(MedalVisuals.smallMedalImages[3][3], pos, new Vector2(72f * scale, 72f * scale), MedalVisuals.spinAngles[2], new Color(glowAmount, glowAmount, glowAmount) * alpha);
				return;
			}
			Image.drawCentered(MedalVisuals.smallMedalImages[(int)type][0], pos, new Vector2(72f * scale, 72f * scale), 0f, new Color(glowAmount, glowAmount, glowAmount) * alpha);
			Image.drawCentered(MedalVisuals.smallMedalImages[(int)type][1], pos, new Vector2(72f * scale, 72f * scale), MedalVisuals.spinAngles[0], new Color(glowAmount, glowAmount, glowAmount) * alpha);
			Image.drawCentered(MedalVisuals.smallMedalImages[(int)type][2], pos, new Vector2(72f * scale, 72f * scale), MedalVisuals.spinAngles[1], new Color(glowAmount, glowAmount, glowAmount) * alpha);
			Image.drawCentered(MedalVisuals.smallMedalImages[(int)type][3], pos, new Vector2(72f * scale, 72f * scale), MedalVisuals.spinAngles[2], new Color(glowAmount, glowAmount, glowAmount) * alpha);
		}
	}
}
