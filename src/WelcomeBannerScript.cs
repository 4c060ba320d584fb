using UnityEngine;

// Script to handle welcome banner tutorial window
public class WelcomeBannerScript : MonoBehaviour
{
    /// <summary>
    /// Null when the scene has no tutorial text; Next then always returns false, as it does once
    /// the last cluster is done.
    /// </summary>
    private TutorialTextItem[][] tutorialTextItems;

    private int currentClusterIndex = 0;
    /// <summary>
    /// Starts at -1 so the first Next shows page 0.
    /// </summary>
    private int currentPageWithinCluster = -1;

    public GameObject TutorialTextObject;
    public GameObject TutorialImageObject;

    // Awake is called when the script instance is being loaded.
    void Awake()
    {
        if (TutorialWindowTexts.Texts.ContainsKey(Application.loadedLevelName))
        {
            this.tutorialTextItems = TutorialWindowTexts.Texts[Application.loadedLevelName];
        }

        TutorialTextObject.guiText.material.color = Color.black;
    }

    // Show next page, return true if it was still the same cluster
    public bool Next()
    {
        if (this.tutorialTextItems == null || currentClusterIndex >= this.tutorialTextItems.Length)
        {
            return false;
        }

        currentPageWithinCluster++;

        // Past the cluster's end, Next moves to the next cluster and returns false; the following
        // call shows that cluster's first page.
        if (currentPageWithinCluster >= this.tutorialTextItems[currentClusterIndex].Length)
        {
            currentClusterIndex++;
            currentPageWithinCluster = -1;
            return false;
        }

        TutorialTextItem textItem = this.tutorialTextItems[currentClusterIndex][currentPageWithinCluster];
        SetNewText(textItem);

        return true;
    }

    private void SetNewText(TutorialTextItem textItem)
    {
        TutorialTextObject.guiText.text = textItem.Text;
        Texture2D texture = Resources.Load("Textures/GUI/"+textItem.Image) as Texture2D;
        TutorialImageObject.guiTexture.texture = texture;
    }
}
