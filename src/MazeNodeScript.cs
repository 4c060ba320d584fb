/*
 * A maze node whose code runs in the editor as well as in play. In the editor, Update keeps the
 * selector renderer in step with NodeIsRotateable and rebuilds the decorative prop child whenever
 * the chosen prop, its position or its rotation changes. In play, Update switches itself off, and
 * Awake starts timed auto-rotation through the game logic when AutoRotate is positive. SpiderNet
 * and Garlic add or remove a tagged child item with a short particle burst.
 */
using System.Collections;
using UnityEngine;

[ExecuteInEditMode]
public class MazeNodeScript : MonoBehaviour
{
    public bool NodeIsRotateable = true;
    public float AutoRotate = 0;
    public int LimitAutoTurn = 0;
    public MeshRenderer Selector;
    public bool PlayRotationSound = true;

    /// <summary>
    /// The enum value indexes VisualPropsObjects, so BonePile takes element 0 and the array must
    /// follow the enum order; None (-1) means no prop.
    /// </summary>
    public VisualProps VisualProp = VisualProps.None;
    /// <summary>
    /// The underscored fields hold the last applied prop settings, so Update rebuilds only when one
    /// of them differs.
    /// </summary>
    private VisualProps _selectedProp = VisualProps.None;
    public Vector3 VisualPropPosition = Vector3.zero;
    private Vector3 _selectedPosition = Vector3.zero;
    public Vector3 VisualPropRotation = Vector3.zero;
    private Vector3 _selectedRotation = Vector3.zero;

    public GameObject SpiderNetPrefab;
    public GameObject SpiderNetParticle;


    public GameObject GarlicPrefab;
    public GameObject GarlicParticle;

    private GameObject _instantiatedProp;

    public GameObject[] VisualPropsObjects;

    public enum VisualProps
    {
        None = -1,
        BonePile,
        Coffin1,
        Coffin2,
        Garbage1,
        Garbage2,
        Skeleton1,
        Skeleton2,
        Torch1,
        Totch2,
        Web
    }

    void Awake()
    {
        if (Selector != null)
        {
            Selector.enabled = NodeIsRotateable;
        }
        if (Application.isPlaying)
        {
            if (AutoRotate > 0)
            {
                gameScript = GameLogicCommon.GetGameScript();
                // Starting from the current level time puts the first turn AutoRotate seconds
                // after Awake.
                this.lastRotate = gameScript.GetCurrentLevelTime();
                StartCoroutine(RotateRoutine());
            }
        }
    }

    IEnumerator RotateRoutine()
    {
        // LimitAutoTurn 0 means no limit; with 3, the loop ends after three turns.
        while (LimitAutoTurn == 0 || _autorotateCount < LimitAutoTurn)
        {
            var currentLevelTime = gameScript.GetCurrentLevelTime();
            if (!gameScript.IsPause())
            {
                // Level time is polled every 0.05 s, and lastRotate takes the time of the actual
                // turn, so with AutoRotate 2 each turn comes just over 2 s after the previous one;
                // no turn is made while paused.
                if (lastRotate + AutoRotate < currentLevelTime)
                {
                    gameScript.RotateNode(transform);
                    lastRotate = currentLevelTime;
                    _autorotateCount++;
                }
            }
            yield return new WaitForSeconds(0.05f);
        }
    }
    // Update is called once per frame
    void Update()
    {
        if (Application.isPlaying)
        {
            // In play, the edit-time work is skipped and the component disables itself on its
            // first Update.
            enabled = false;
            return;
        }
        if (Selector != null)
        {
            // XOR is true only when the renderer state and the flag differ.
            if (Selector.enabled ^ NodeIsRotateable)
            {
                Selector.enabled = NodeIsRotateable;
            }
        }
        if (VisualPropsObjects != null && VisualPropsObjects.Length > 0)
        {
            if (VisualProp != _selectedProp
                || VisualPropPosition != _selectedPosition
                || VisualPropRotation != _selectedRotation)
            {
                //destroy old props
                foreach (Transform tr in transform)
                {
                    if (tr.CompareTag("props"))
                        DestroyImmediate(tr.gameObject);
                }
                _selectedProp = VisualProp;
                _selectedPosition = VisualPropPosition;
                _selectedRotation = VisualPropRotation;
                // Returning after the caches are updated keeps None from being reprocessed until a
                // setting changes.
                if (VisualProp == VisualProps.None)
                    return;
                //create new props
                _instantiatedProp = Instantiate(VisualPropsObjects[(int)VisualProp])as GameObject;
                _instantiatedProp.transform.parent = transform;
                _instantiatedProp.transform.localPosition = VisualPropPosition;
                _instantiatedProp.transform.localRotation = Quaternion.Euler(VisualPropRotation);
            }
        }
    }

    private void NodeItemManipulation(GameObject prefab, GameObject particleEffect, string tag, ref bool itemPresence, bool newValue)
    {
        // With no prefab, nothing happens and the flag keeps its old value. Adding an item that is
        // already present does nothing; removing one clears the flag and destroys the first direct
        // child with the tag, if there is one.
        if (prefab == null) return;
        if (newValue)
        {
            if (!itemPresence)
            {
                itemPresence = true;
                var item = Instantiate(prefab, transform.position, Quaternion.identity) as GameObject;
                item.transform.parent = transform;

                var particles = Instantiate(particleEffect, transform.position, Quaternion.identity) as GameObject;
                particles.transform.parent = transform;
                Destroy(particles, 2);
            }
        }
        else
        {
            itemPresence = false;
            //find the child item with the tag
            GameObject taggedChild = null;
            foreach (Transform child in transform)
            {
                if (child.CompareTag(tag))
                {
                    taggedChild = child.gameObject;
                    break;
                }
            }

            if (taggedChild != null)
            {
                Destroy(taggedChild);
            }
        }
    }

    private bool spiderNet = false;
    public bool SpiderNet
    {
        get { return spiderNet; }
        set
        {
            NodeItemManipulation(SpiderNetPrefab, SpiderNetParticle, "spiderNet", ref spiderNet, value);
        }
    }

    private bool garlic = false;
    public bool Garlic
    {
        get { return garlic; }
        set
        {
            NodeItemManipulation(GarlicPrefab, GarlicParticle, "garlic", ref garlic, value);
        }
    }

    private IGameLogic gameScript;
    private float lastRotate = 0;

    private int _autorotateCount = 0;
}
