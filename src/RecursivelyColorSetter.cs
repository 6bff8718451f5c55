/*
 * Applies one color to every exSprite, exSpriteBorder, exSpriteFont and TextMesh under this
 * object, inactive ones included. The component lists are gathered once and cached. Refresh drops
 * the cache so the next SetColor gathers them again, which matters after children are added or
 * removed.
 */
using UnityEngine;

/// <summary>
/// 再帰的に色変えする
/// </summary>
public class RecursivelyColorSetter : MonoBehaviour {

    exSprite[] sprites;
    exSpriteBorder[] borders;
    exSpriteFont[] spriteFonts;
    TextMesh[] textMeshes;

    /// <summary>
    /// Guards the lookups, so repeated SetColor calls reuse the same arrays.
    /// </summary>
    bool cached = false;

	/// <summary>
        /// This object's Awake event.
        /// </summary>
        void Awake() {
            Initialize();
        }

        /// <summary>
        /// Initializes the Component.
        /// </summary>
        void Initialize() {
            if (!cached){
                sprites = GetComponentsInChildren<exSprite>(true);
                borders = GetComponentsInChildren<exSpriteBorder>(true);
                spriteFonts = GetComponentsInChildren<exSpriteFont>(true);
                textMeshes = GetComponentsInChildren<TextMesh>(true);
                cached = true;
			}
        }

        /// <summary>
        /// Clean all components.
        /// </summary>
        public void Refresh() {
            sprites = null;
            borders = null;
            spriteFonts = null;
            textMeshes = null;
            cached = false;
        }

        /// <summary>
        /// Sets the color.
        /// </summary>
        /// <param name="color">Color.</param>
        public void SetColor(Color color) {
            // Called here as well, so SetColor works before Awake and right after Refresh.
            Initialize();

            if (sprites != null) {
                foreach (exSprite sprite in sprites) {
                    sprite.color = color;
					sprite.Commit();
                }
            }

            if (borders != null) {
                foreach (exSpriteBorder border in borders) {
                    border.color = color;
					border.Commit();
                }
            }

            if (spriteFonts != null) {
                foreach (exSpriteFont spriteFont in spriteFonts) {
                    // Sprite fonts get the color as both top and bottom gradient colors, giving a
                    // flat color.
                    spriteFont.topColor = color;
                    spriteFont.botColor = color;
					spriteFont.Commit();
                }
            }

            if (textMeshes != null) {
                foreach (TextMesh textMesh in textMeshes) {
                    // TextMesh takes the color directly and needs no Commit.
                    textMesh.color = color;
                }
            }
        }
}
