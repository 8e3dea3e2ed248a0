/*
 * Draws text from per-character glow textures covering codes '!' through 'z', with a normal set
 * and a level-select set. init loads the textures and draw sizes once. The draw overloads and
 * drawCentered then split a char array into lines at '\n' and render each line in two passes at
 * identical positions. Letters are drawn from the arrays, and digits are delegated to
 * IntToTexture. Each further line moves Y by −25 × scale, and a '\0' stops drawing.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Content;

namespace Spoids
{
	class StringToSmallTexture
	{
		private static ImageInfo[] outterGlowTextures;
		private static ImageInfo[] innerGlowTextures;
		private static ImageInfo[] levelSelectOutterGlowTextures;
		private static ImageInfo[] levelSelectInnerGlowTextures;
		/// <summary>
		/// Draw size per character: the outer-glow texture size divided by 1.5. It stays zero for
		/// characters whose textures do not exist.
		/// </summary>
		private static Vector2[] textureSizes;
		private static int startCharacterAsciiValue;
		private static int endCharacterAsciiValue;
		private static float longestWidth;
		/// <summary>
		/// Subtracted from each glyph's width when advancing, so neighbours overlap. A 30-wide
		/// glyph advances 20.2 at scale 1.
		/// </summary>
		private static float spaceRemovedBetweenCharacters;
		private static float spaceCharacterWidth;

		public static void init()
		{
			startCharacterAsciiValue = Convert.ToInt32('!');
			endCharacterAsciiValue = Convert.ToInt32('z');

			spaceRemovedBetweenCharacters = 9.8f;
			spaceCharacterWidth = 9.0f;

			// Every array is indexed by character code minus the code of '!', giving 122 − 33 + 1
			// = 90 slots.
			innerGlowTextures = new ImageInfo[endCharacterAsciiValue - startCharacterAsciiValue + 1];
			outterGlowTextures = new ImageInfo[endCharacterAsciiValue - startCharacterAsciiValue + 1];
			levelSelectInnerGlowTextures = new ImageInfo[endCharacterAsciiValue - startCharacterAsciiValue + 1];
			levelSelectOutterGlowTextures = new ImageInfo[endCharacterAsciiValue - startCharacterAsciiValue + 1];
			textureSizes = new Vector2[endCharacterAsciiValue - startCharacterAsciiValue + 1];

			longestWidth = 0;
			int ascii = startCharacterAsciiValue;
			for (int i = 0; i < endCharacterAsciiValue - startCharacterAsciiValue + 1; i++)
			{
				// For a missing character, the inner slots get an ImageInfo with a null texture
				// and zero vectors. The outer slots stay null, and that null is what drawAll
				// checks to skip the character.
				if (Image.imageInfoExists("ascii" + ascii + "_InnerGlow"))
				{
					innerGlowTextures[ascii - startCharacterAsciiValue] = Image.getImageInfo("ascii" + ascii + "_InnerGlow");
					outterGlowTextures[ascii - startCharacterAsciiValue] = Image.getImageInfo("ascii" + ascii + "_OutterGlow");

					levelSelectInnerGlowTextures[ascii - startCharacterAsciiValue] = Image.getImageInfo("LevelSelect_ascii" + ascii + "_InnerGlow");
					levelSelectOutterGlowTextures[ascii - startCharacterAsciiValue] = Image.getImageInfo("LevelSelect_ascii" + ascii + "_OutterGlow");

					Vector2 v = Image.getImageInfo("ascii" + ascii + "_OutterGlow").textureSize;
					textureSizes[ascii - startCharacterAsciiValue] = new Vector2(v.X / 1.5f, v.Y / 1.5f);
				}
				else
				{
					innerGlowTextures[ascii - startCharacterAsciiValue] = new ImageInfo(null, Vector2.Zero, Vector2.Zero, Vector2.Zero);
					levelSelectInnerGlowTextures[ascii - startCharacterAsciiValue] = new ImageInfo(null, Vector2.Zero, Vector2.Zero, Vector2.Zero);
				}

				ascii++;
			}
		}

		public static void drawAll()
		{
			// Lays out every loaded glyph in one row from x = 100 at y = 400, outer layer first
			// and then inner layer at the same positions.
			float posX = 100;
			for (int i = 0; i < endCharacterAsciiValue - startCharacterAsciiValue + 1; i++)
			{
				if (outterGlowTextures[i] != null)
				{
					Image.draw(outterGlowTextures[i], new Vector2(posX, 400), textureSizes[i], 0, Color.White);
					posX += textureSizes[i].X - spaceRemovedBetweenCharacters;
				}
			}

			posX = 100;
			for (int i = 0; i < endCharacterAsciiValue - startCharacterAsciiValue + 1; i++)
			{
				if (innerGlowTextures[i] != null)
				{
					Image.draw(innerGlowTextures[i], new Vector2(posX, 400), textureSizes[i], 0, Color.White);
					posX += textureSizes[i].X - spaceRemovedBetweenCharacters;
				}
			}
		}

		/// <summary>
		/// Draws `to` characters starting at `from`. Spaces and newlines advance 9 × scale, digits
		/// advance by whatever IntToTexture returns, and other glyphs advance (width − 9.8) ×
		/// scale. Returns false only when the second pass meets '\0', which tells parseAndDraw to
		/// stop.
		/// </summary>
		private static bool drawStringLine(char[] s, int from, int to, float scale, bool levelSelect, Vector2 pos, Color color)
		{
			float at = 0;
			for (int i = 0; i < to; i++)
			{
				char c = s[i + from];
				// The second pass stops at the same '\0', so both layers cover the same
				// characters.
				if (c == '\0') { break; }
				
				if (c == ' ' || c == '\n')
				{
					at += spaceCharacterWidth * scale;
				}
				else if (c >= '0' && c < ':')
				{
					// In this pass digits use the inner-texture routine, while letters use the
					// outer-glow arrays.
					at += IntToTexture.drawDigitInnerTexture((System.UInt32)(c - '0'), new Vector2(pos.X + at, pos.Y - 1), scale, levelSelect, color);
					continue;
				}
				else
				{
					if (levelSelect)
					{
						Image.draw(levelSelectOutterGlowTextures[(int)c - startCharacterAsciiValue],
							new Vector2(pos.X + at, pos.Y),
							new Vector2(textureSizes[(int)c - startCharacterAsciiValue].X * scale, textureSizes[(int)c - startCharacterAsciiValue].Y * scale),
							0,
							color);
					}
					else
					{
						Image.draw(outterGlowTextures[(int)c - startCharacterAsciiValue],
							new Vector2(pos.X + at, pos.Y),
							new Vector2(textureSizes[(int)c - startCharacterAsciiValue].X * scale, textureSizes[(int)c - startCharacterAsciiValue].Y * scale),
							0,
							color);
					}

					at += (textureSizes[(int)c - startCharacterAsciiValue].X - spaceRemovedBetweenCharacters) * scale;
				}
			}

			// Reset so the second layer lands exactly on the first.
			at = 0;
			for (int i = 0; i < to; i++)
			{
				char c = s[i + from];
				if (c == '\0') { return false; }
				if (c == ' ' || c == '\n')
				{
					at += spaceCharacterWidth * scale;
				}
				else if (c >= '0' && c < ':')
				{
					at += IntToTexture.drawDigitOutterTexture((System.UInt32)(c - '0'), new Vector2(pos.X + at, pos.Y - 1), scale, levelSelect, color);
				}
				else
				{
					if (levelSelect)
					{
						Image.draw(levelSelectInnerGlowTextures[(int)c - startCharacterAsciiValue],
							new Vector2(pos.X + at, pos.Y),
							new Vector2(textureSizes[(int)c - startCharacterAsciiValue].X * scale, textureSizes[(int)c - startCharacterAsciiValue].Y * scale),
							0,
							color);
					}
					else
					{
						Image.draw(innerGlowTextures[(int)c - startCharacterAsciiValue],
							new Vector2(pos.X + at, pos.Y),
							new Vector2(textureSizes[(int)c - startCharacterAsciiValue].X * scale, textureSizes[(int)c - startCharacterAsciiValue].Y * scale),
							0,
							color);
					}

					at += (textureSizes[(int)c - startCharacterAsciiValue].X - spaceRemovedBetweenCharacters) * scale;
				}
			}

			return true;
		}

		private static void parseAndDraw(char[] s, int last, float scale, bool levelSelect, Vector2 pos, Color color)
		{
			// An empty array or a lone newline draws nothing.
			if (s.Length == 0 || (s[0] == '\n' && s.Length == 1)) { return; }

			float yPosMove = 0;
			int fromIndex = 0;
			for (int i = 0; i < last; i++)
			{
				// A line ends at '\n' or at index last − 1, and includes the newline, which
				// drawStringLine draws as a space. For "AB\nC": i = 2 draws "AB\n", the inner loop
				// moves Y and sets fromIndex = 3, then i = 3 draws "C".
				if (i == last - 1 || s[i] == '\n')
				{
					if (!drawStringLine(s, fromIndex, i - fromIndex + 1, scale, levelSelect, new Vector2(pos.X, pos.Y + yPosMove), color))
					{
						break;
					}

					// Each further consecutive newline shifts Y again. "A\n\nB" moves two lines
					// before drawing "B".
					while (s[i] == '\n')
					{
						i++;
						if (i >= last) { break; }
						yPosMove -= (25.0f) * scale;
						fromIndex = i;
						// Steps back so the for loop's i++ lands on the line's first character.
						if (s[i] != '\n') { i--; break; }
					}
				}
			}
		}

		public static void draw(char[] s, bool levelSelect, Vector2 pos, Color color)
		{
			// The overloads default scale to 1 and the end index to the array length.
			parseAndDraw(s, s.Length, 1, levelSelect, pos, color);
		}

		public static void draw(char[] s, float scale, bool levelSelect, Vector2 pos, Color color)
		{
			parseAndDraw(s, s.Length, scale, levelSelect, pos, color);
		}

		public static void draw(char[] s, int last, bool levelSelect, Vector2 pos, Color color)
		{
			parseAndDraw(s, last, 1, levelSelect, pos, color);
		}

		public static void draw(char[] s, float scale, int last, bool levelSelect, Vector2 pos, Color color)
		{
			parseAndDraw(s, last, scale, levelSelect, pos, color);
		}

		public static void drawCentered(char[] s, float scale, bool levelSelect, Vector2 pos, Color color)
		{
			// getPositionForCenteredDraw overwrites this for each line, so afterwards it holds the
			// last line's width.
			longestWidth = 0;
			centerParse(s, s.Length, scale, levelSelect, pos, color);
		}
		
		/// <summary>
		/// Measures a line with drawStringLine's advance rules but fixed digit widths ('1' is
		/// 16.65, '2' and '3' are 22.65, the rest 22, each minus 9.8). The returned x is left of
		/// pos by half that width plus 4.5 × scale. For "10" at scale 1: 6.85 + 12.2 = 19.05,
		/// giving x = pos.X − 14.025.
		/// </summary>
		private static Vector2 getPositionForCenteredDraw(char[] s, int from, int to, float scale, Vector2 pos)
		{
			float at = 0;
			for (int i = 0; i < to; i++)
			{
				char c = s[i + from];
				if (c == '\0') { break; }
				if (c == ' ' || c == '\n')
				{
					at += spaceCharacterWidth * scale;
				}
				else if (c >= '0' && c < ':')
				{
					if (c >= '4' || c == '0')
					{
						at += (22.0f - spaceRemovedBetweenCharacters) * scale;
					}
					else if (c >= '2')
					{
						at += (22.65f - spaceRemovedBetweenCharacters) * scale;
					}
					else
					{
						at += (16.65f - spaceRemovedBetweenCharacters) * scale;
					}
					continue;
				}
				else
				{
					at += (textureSizes[(int)c - startCharacterAsciiValue].X - spaceRemovedBetweenCharacters) * scale;
				}
			}

			longestWidth = at;
			return new Vector2(pos.X - at / 2.0f - scale * 4.5f, pos.Y);
		}

		/// <summary>
		/// Splits lines like parseAndDraw, but places each line from its own measured width and
		/// ignores drawStringLine's result, so it keeps going past a '\0'.
		/// </summary>
		private static void centerParse(char[] s, int last, float scale, bool levelSelect, Vector2 pos, Color color)
		{
			if (s.Length == 0 || (s[0] == '\n' && s.Length == 1)) { return; }

			float yPosMove = 0;
			int fromIndex = 0;
			for (int i = 0; i < last; i++)
			{
				if (i == last - 1 || s[i] == '\n')
				{
					drawStringLine(s, fromIndex, i - fromIndex + 1, scale, levelSelect, getPositionForCenteredDraw(s, fromIndex, i - fromIndex + 1, scale, new Vector2(pos.X, pos.Y + yPosMove)), color);
					
					while (s[i] == '\n')
					{
						i++;
						if (i >= last) { break; }
						yPosMove -= (25.0f) * scale;
						fromIndex = i;
						// Steps back so the for loop's i++ lands on the line's first character.
						if (s[i] != '\n') { i--; break; }
					}
				}
			}
		}
	}
}
