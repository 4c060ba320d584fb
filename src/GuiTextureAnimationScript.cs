/*
 * Cycles the GUI texture through textures forever, showing the next frame after each wait seconds.
 */
using UnityEngine;
using System.Collections;

public class GuiTextureAnimationScript : MonoBehaviour {
    public Texture2D[] textures;
    private int _currentIndex;
    public float wait = 0.05f;

    private void Start() {
        StartCoroutine(Animate());
    }

    private IEnumerator Animate() {
        while (true) {
            yield return new WaitForSeconds(wait);
            guiTexture.texture = textures[_currentIndex];
            // Wraps after the last frame: with three textures, index 2 becomes 0.
            _currentIndex = (_currentIndex + 1) % textures.Length;
        }
    }
}
