/*
 * Builds and runs the campaign level-select screen. Awake creates one stripe per level set, each
 * with a book and one coffin per level whose prefab depends on the level's state, and fills the
 * stripe-to-set and coffin-to-level maps that the coroutines and Click read later.
 * InitialAnimation slides the stripes in, and each stripe's coroutine drops its book and coffins.
 * It then queues newly earned achievements and turns on input. Update handles touch panning with
 * momentum, taps on coffins, one queued achievement at a time, and Escape. All camera travel goes
 * through Move, which clamps z between minZ and maxZ.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class CampaignMenuScript : MonoBehaviour {

    /// <summary>
    /// Stripe prefabs alternate by set index: index 0, 2, … use EvenStripe and index 1, 3, … use
    /// OddStripe.
    /// </summary>
    public GameObject OddStripe;
    public GameObject EvenStripe;
    /// <summary>
    /// Indexed by stripe position in Awake, so it needs at least as many entries as the campaign
    /// has level sets.
    /// </summary>
    public GameObject[] BookModels;
    public GameObject BookParticle;
    public GameObject VampireAppearsParticle;
    public GameObject SilverParticle;
    public GameObject GoldParticle;
 
    /// <summary>
    /// Coffin prefabs chosen in Awake from each level's state and swapped in by
    /// SleepingVampireAppear when the current level's state has just changed.
    /// </summary>
    public GameObject FilledCoffin;
    public GameObject SilverCoffin;
    public GameObject GoldCoffin;
    public GameObject SurrendedCoffin;
    public GameObject EmptyCoffin;
    public GameObject InactiveCoffin;
    public GameObject CampaignCompletedCoffin;
    
    /// <summary>
    /// Click's raycast only hits colliders on these layers, so the purchase banner must be on one
    /// of them to be clickable.
    /// </summary>
    public LayerMask CoffinsLayer;

    public Texture2D BackButton;

    public AudioClip SelectLevelSound;
    public AudioClip WoodenCoffinAppear;
    public AudioClip EmeraldCoffinAppear;
    public AudioClip GoldCoffinAppear;
    public AudioClip PositiveAchievementSound;
    public AudioClip NegativeAchievementSound;
    public GameObject AchievementDisplayer;
    public AudioClip BackButtonSound;

    /// <summary>
    /// A scene object that is re-parented to the current level's coffin, and later to its
    /// replacement, so it follows that coffin's moves.
    /// </summary>
    public GameObject LevelSelectorParticle;
    public GameObject PurchaseBanner;
    public GUIStyle PurchaseStyle;

    public Font font;

    /// <summary>
    /// Gates everything in Update. It stays false until InitialAnimation has started the stripes
    /// and checked achievements. A coffin click sets it false again, and the purchase-failed and
    /// purchase-cancelled handlers set it true.
    /// </summary>
    private bool enableInteraction = false;

    /// <summary>
    /// Per stripe, the coffins in level order, with the campaign-completed coffin appended last
    /// when it exists.
    /// </summary>
    private Dictionary<GameObject, List<GameObject>> coffins = new Dictionary<GameObject, List<GameObject>>();
    private Dictionary<GameObject, GameObject> books = new Dictionary<GameObject, GameObject>();
    private List<GameObject> stripes = new List<GameObject>();
    

    private Dictionary<GameObject, LevelSet> stripe2LeveSet = new Dictionary<GameObject, LevelSet>();
    /// <summary>
    /// Lets Click, LoadLevel and the animations map a clicked or animated coffin back to its Level.
    /// </summary>
    private Dictionary<GameObject, Level> coffin2Level = new Dictionary<GameObject, Level>();
    private float timeout = 20; // Seconds to enable input back
    
    /// <summary>
    /// Camera z limits enforced by Move. When the game is activated, Awake sets only minZ, and maxZ
    /// keeps its default of 0.
    /// </summary>
    private float maxZ;
    private float minZ;

    /// <summary>
    /// Set from the integer division Screen.height / 25. For example, 1080 becomes 43, so a
    /// 43-pixel vertical swipe moves the camera 1 unit in z.
    /// </summary>
    private float moveCoef;

    private float sfxVolume;

    private bool paymentIsDisabled;
    private bool gameActivated;
    /// <summary>
    /// When the game is not activated, only this many stripes animate in. On them, only coffins
    /// whose campaign level index is below notActivatedCoffinCount drop into view.
    /// </summary>
    private int notActivatedCoffinCount = 8;
    private int notActivatedStripeCount = 1;

    private int stripeAnimationCounter = 0;

    /// <summary>
    /// In pixels, compared against how far the mouse has moved since the button went down.
    /// </summary>
    private float minDistanceToDrag = 5f;
    /// <summary>
    /// Sum of per-frame touch movement since the touch began. A release under 25 pixels counts as a
    /// tap.
    /// </summary>
    private float touchTotalDistance;

    /// <summary>
    /// Achievements earned this visit wait here. displayingAchievement keeps them to one on screen
    /// at a time.
    /// </summary>
    private Queue<AchievementNames> achievementsQueue = new Queue<AchievementNames>();
    private bool displayingAchievement = false;

    /// <summary>
    /// Holds the mouse position at button-down, not a distance.
    /// </summary>
    private Vector3 origDistance; // Used to indicate if we want to drag from click
    private MouseBehaviorEnum mouseBehavior;
    /// <summary>
    /// The last per-frame z shift from a touch drag. It keeps moving the camera after release and
    /// decays by 0.8 each frame.
    /// </summary>
    private float momentum;

    private enum MouseBehaviorEnum {
        idle,
        motionTracking,
        levelPanning
    }

    /// <summary>
    /// Layout happens here so that all objects exist before InitialAnimation's first frame. Stripes
    /// start 25 units to the right, and books and coffins start about 10 units up; the animations
    /// move them into place.
    /// </summary>
    void Awake() {
        gameActivated = ProfileProvider.IsGameActivated;
        // Falls back to full volume when no SFX volume has been stored.
        sfxVolume = PlayerPrefs.HasKey("SFXVolume") ? PlayerPrefs.GetFloat("SFXVolume") : 1;
        moveCoef = Screen.height / 25;
        Profile profile = ProfileProvider.CurrentProfile();
        ProfileProvider.Save(profile);
        int stripeCounter = 0;
        // Only the first campaign in the profile is shown.
        Campaign campaign = profile.Campaigns[0];
        Level firstUnfinishedLevel = campaign.GetFirstUnfinishedLevel();
        foreach (LevelSet set in campaign.LevelSets) {
            // Create new level set
            float stripeZ = 2.5f - 2 * stripeCounter; // 2.5f, 0.5f, -1.5f                                     
            GameObject stripePrefab = stripeCounter % 2 == 0 ? EvenStripe : OddStripe;
            // Spawned at x = 25 so that AnimateStripe's 25-unit slide to the left ends at x = 0.
            GameObject stripe = Instantiate(stripePrefab, new Vector3(25, 0, stripeZ), Quaternion.Euler(new Vector3(270, 0, 0))) as GameObject;
            stripes.Add(stripe);
            stripe2LeveSet[stripe] = set;
            
            // Create new vampire set
            GameObject book = Instantiate(BookModels[stripeCounter], new Vector3(-3, 10.2f, stripeZ + 0.15f), Quaternion.Euler(new Vector3(0, 180, 0))) as GameObject;
            // The book was spawned at y = 10.2, just behind its stripe in z. AnimateStripe lowers
            // it by 10 units.
            books[stripe] = book;
            int coffinCounter = 0;

            foreach (Level level in set.Levels) {
                // Coffins sit 1 unit apart starting at x = -1.5, so a coffin at index 3 lands at x
                // = 1.5.
                float x = -1.5f + coffinCounter;
                GameObject unit = EmptyCoffin;
                // Played levels map straight from state to prefab. Unfinished levels fall through
                // to the branch below.
                if (level.LevelState != LevelState.NotFinished) {
                    switch (level.LevelState) {
                        case LevelState.Surrended: {
                            unit = SurrendedCoffin;
                            break;
                        }
                        case LevelState.Finished: {
                            unit = FilledCoffin;
                            break;
                        }
                        case LevelState.Silver: {
                            unit = SilverCoffin;
                            break;
                        }
                        case LevelState.Gold: {
                            unit = GoldCoffin;
                            break;
                        }
                    }
                } else {
                    // In an ordered set, only the campaign's first unfinished level looks playable
                    // (EmptyCoffin), and the set's other unfinished levels get InactiveCoffin. In
                    // an unordered set, every unfinished level gets EmptyCoffin.
                    if (set.Ordered) {
                        if (firstUnfinishedLevel == level) {
                            unit = EmptyCoffin;
                        } else {
                            unit = InactiveCoffin;
                        }
                    } else {
                        unit = EmptyCoffin;

                    }
                }
                
                // If we are changing current level and profile saved only after animation of this level completed;
                if (level == ProfileProvider.CurrentLevel && ProfileProvider.CurrentLevelStateChanged) {
                // Overrides the choice above with the state the level had before its change.
                // AnimateStripe then has the old coffin to replace. For example, a level that went
                // from NotFinished to Gold is built as EmptyCoffin and later swapped for
                // GoldCoffin.
                switch (ProfileProvider.CurrentLevelPreviousState) {
                        case LevelState.NotFinished: {
                            unit = EmptyCoffin;
                            break;
                        }
                        case LevelState.Surrended: {
                            unit = SurrendedCoffin;
                            break;
                        }
                        case LevelState.Finished: {
                            unit = FilledCoffin;
                            break;
                        }
                        case LevelState.Silver: {
                            unit = SilverCoffin;
                            break;
                        }
                        case LevelState.Gold: {
                            unit = GoldCoffin;
                            break;
                        }
                    }
                }

                // Spawned at y = 10, so AnimateObjectMove's -10 shift lands it at y = 0.
                GameObject coffin = Instantiate(unit, new Vector3(x, 10, stripeZ), Quaternion.Euler(0, 180, 0)) as GameObject;
                // The check uses the level's current state, not the overridden one. Each child
                // emitter is advanced by three 1-second steps so its effect already looks under
                // way. Particle systems get a random rate between 0.2 and 0.4 so that coffins
                // don't pulse in step.
                if (level.LevelState != LevelState.NotFinished) {
                    ParticleEmitter[] emitters = coffin.GetComponentsInChildren<ParticleEmitter>();
                    foreach (ParticleEmitter emitter in emitters) {
                        emitter.Simulate(1.0f);
                        emitter.Simulate(1.0f);
                        emitter.Simulate(1.0f);
                    }

                    ParticleSystem[] systems = coffin.GetComponentsInChildren<ParticleSystem>();
                    foreach (ParticleSystem system in systems) {
                        system.emissionRate = Random.Range(0.2f, 0.4f);
                    }
                }

                // The list is created on the first coffin of each stripe.
                if (!coffins.ContainsKey(stripe)) {
                    coffins[stripe] = new List<GameObject>();                    
                }
                coffins[stripe].Add(coffin);

                coffin2Level[coffin] = level;
                // Attaches the selector effect to the current level's coffin and turns it on.
                if (level == ProfileProvider.CurrentLevel) {
                    LevelSelectorParticle.transform.parent = coffin.transform;
                    LevelSelectorParticle.transform.position = coffin.transform.position;
                    LevelSelectorParticle.SetActiveRecursively(true);
                }
                
                // Add additional coffin for campaign completed
                if (coffinCounter == set.Levels.Count - 1 && stripeCounter == campaign.LevelSets.Count - 1 && (level.LevelState == LevelState.Finished || level.LevelState == LevelState.Gold || level.LevelState == LevelState.Silver)) {
                    // Adds an extra coffin one unit to the right of the last level of the last
                    // set, but only when that level is Finished, Silver or Gold. Its Level carries
                    // only SceneName "CampaignCompleted", and a click hands it to
                    // ProfileProvider.LoadLevel like any other level.
                    GameObject campaignCompletedCoffin = Instantiate(CampaignCompletedCoffin, coffin.transform.position + Vector3.right, Quaternion.Euler(0, 180, 0)) as GameObject;
                    coffins[stripe].Add(campaignCompletedCoffin);    
                    coffin2Level[campaignCompletedCoffin] = new Level {SceneName = "CampaignCompleted"};                    
                }
                coffinCounter++;
            }
            stripeCounter++;
        }

        // StartCoroutine runs InitialAnimation up to its first yield, so the first stripe's slide
        // begins before the camera placement below.
        StartCoroutine(InitialAnimation());

        if (gameActivated) {
            // Lets the camera reach the last stripe. With 3 sets, minZ is -4, while the stripes
            // sit at z = 2.5, 0.5 and -1.5.
            minZ = -2 * campaign.LevelSets.Count + 2;
            if (ProfileProvider.CurrentLevel != null) {
                SetCameraToCurrentLevel();
            } else if (!campaign.IsAllLevelsFinished()) {
                foreach (LevelSet levelSet in campaign.LevelSets) {
                    if (levelSet.IsAllLevelsFinished()) {
                        // Move further for each completed level set
                        Camera.main.transform.position += new Vector3(0, 0, -2);
                    }
                }
            }
        } else {
            // With minZ equal to maxZ, Move cannot pan in z, which pins the view on the first
            // stripe.
            minZ = -0.94f;
            maxZ = -0.94f;
            SetCameraToCurrentLevel();
        }
    }

    /// <summary>
    /// Steps the camera 2 units in -z for each set before the one holding the current level, then 1
    /// unit in +z. Each step goes through Move, so each one is clamped in turn. With no current
    /// level, or one not found in any set, the steps end with a 2-unit move in +z.
    /// </summary>
    private void SetCameraToCurrentLevel() {
        if (!gameActivated) {
            // The fixed viewpoint for the non-activated game, using the minZ that Awake has just
            // set.
            Camera.main.transform.position = new Vector3(0.7f, 7.5f, minZ);
            return;
        }

        Profile profile = ProfileProvider.CurrentProfile();
        Campaign campaign = profile.Campaigns[0];

        if (ProfileProvider.CurrentLevel != null) {
            foreach (LevelSet levelSet in campaign.LevelSets) {
                foreach (Level level in levelSet.Levels) {
                    if (level == ProfileProvider.CurrentLevel) {
                        Move(new Vector3(0, 0, 1));
                        return;
                    }
                }

                Move(new Vector3(0, 0, -2));
            }
        }

        Move(new Vector3(0, 0, 2));
    }
    
    /// <summary>
    /// Starts each stripe's slide 0.1 s after the previous one. When the game is not activated, it
    /// stops after notActivatedStripeCount stripes.
    /// </summary>
    private IEnumerator InitialAnimation() {
        foreach (GameObject stripe in stripes) {
            StartCoroutine(AnimateStripe(stripe));
            stripeAnimationCounter++;
            yield return new WaitForSeconds(0.1f);
            if (!gameActivated && stripeAnimationCounter >= notActivatedStripeCount) break;
        }

        // The stripe right after the last animated one carries the purchase banner, so this needs
        // at least two level sets.
        if (!gameActivated) StartCoroutine(AnimatePurchaseStripe(stripes[notActivatedStripeCount]));
        
        CheckAchievements();
        
        enableInteraction = true; // Enable interaction with out playing all animations
    }

    /// <summary>
    /// Each achievement is granted at most once: one already achieved is skipped, and otherwise it
    /// is set on the profile and queued for Update to display.
    /// </summary>
    private void CheckAchievements() {
        Profile profile = ProfileProvider.CurrentProfile();
        Campaign campaign = profile.Campaigns[0];
        Achievements achievements = profile.Achievements;

        int goldAmount = campaign.CountOfGoldMedals();
        int levelsCount = campaign.CountOfLevels();

        // MEDALS Group
        if (!achievements.IsAchieved(AchievementNames.MedalFirstGold) && goldAmount >= 1) {
            achievements.SetAchievement(AchievementNames.MedalFirstGold);
            achievementsQueue.Enqueue(AchievementNames.MedalFirstGold);
        }
        
        if (!achievements.IsAchieved(AchievementNames.Medal30GoldLevels) && goldAmount >= 30) {
            achievements.SetAchievement(AchievementNames.Medal30GoldLevels);
            achievementsQueue.Enqueue(AchievementNames.Medal30GoldLevels);
        }
        
        // Triggers once the gold medal count reaches the campaign's total level count.
        if (!achievements.IsAchieved(AchievementNames.MedalAllGold) && goldAmount >= levelsCount) {
            achievements.SetAchievement(AchievementNames.MedalAllGold);
            achievementsQueue.Enqueue(AchievementNames.MedalAllGold);
        }

        if (!achievements.IsAchieved(AchievementNames.MedalEntireBookGold) && campaign.IsSomeLevelSetGold()) {
            achievements.SetAchievement(AchievementNames.MedalEntireBookGold);
            achievementsQueue.Enqueue(AchievementNames.MedalEntireBookGold);
        }

        // GRAIL Group
        
        if (!achievements.IsAchieved(AchievementNames.GrailFirst) && profile.PickedGrailLevels.Count >= 1) {
            achievements.SetAchievement(AchievementNames.GrailFirst);
            achievementsQueue.Enqueue(AchievementNames.GrailFirst);
        }
        
        if (!achievements.IsAchieved(AchievementNames.Grail15) && profile.PickedGrailLevels.Count >= 15) {
            achievements.SetAchievement(AchievementNames.Grail15);
            achievementsQueue.Enqueue(AchievementNames.Grail15);
        }
        
        if (!achievements.IsAchieved(AchievementNames.GrailInAllLevels) && campaign.IsAllGrailsPicked()) {
            achievements.SetAchievement(AchievementNames.GrailInAllLevels);
            achievementsQueue.Enqueue(AchievementNames.GrailInAllLevels);
        }
    }

    /// <summary>
    /// Same 0.5 s slide as AnimateStripe, plus a PurchaseBanner child at the stripe's origin that
    /// moves with it.
    /// </summary>
    private IEnumerator AnimatePurchaseStripe(GameObject stripe) {
        float startTime = Time.time;
        Vector3 desiredEndPosition = stripe.transform.position - new Vector3(25f, 0, 0);
        Vector3 startPosition = stripe.transform.position;

        GameObject purchaseBannerInstance = Instantiate(PurchaseBanner) as GameObject;
        purchaseBannerInstance.transform.parent = stripe.transform;
        purchaseBannerInstance.transform.localPosition = Vector3.zero;

        while (Time.time <= startTime + 0.5f) {
            // The time factor is doubled, so the lerp reaches the end at 0.5 s. The snap after the
            // loop removes any gap left by the 0.05 s steps.
            Vector3 currentPosition = Vector3.Lerp(startPosition, desiredEndPosition, (Time.time - startTime)*2);
            stripe.transform.position = currentPosition;              
            yield return new WaitForSeconds(0.05f);
        }
        stripe.transform.position = desiredEndPosition;

    }
    
    /// <summary>
    /// Slides the stripe 25 units left over 0.5 s, then reveals its contents.
    /// </summary>
    private IEnumerator AnimateStripe(GameObject stripe) {
        float startTime = Time.time;
        Vector3 desiredEndPosition = stripe.transform.position - new Vector3(25f, 0, 0);
        Vector3 startPosition = stripe.transform.position;

        while (Time.time <= startTime + 0.5f) {
            Vector3 currentPosition = Vector3.Lerp(startPosition, desiredEndPosition, (Time.time - startTime)*2);
            stripe.transform.position = currentPosition;              
            yield return new WaitForSeconds(0.05f);
        }
        stripe.transform.position = desiredEndPosition;

        GameObject book = books[stripe];
        LevelSet levelSet = stripe2LeveSet[stripe];

        Profile profile = ProfileProvider.CurrentProfile();
        Campaign campaign = profile.Campaigns[0];
        LevelSet previousLevelSet = campaign.GetPreviousLevelSet(levelSet);
        // The book and coffins drop only for the first set or when the previous set is fully
        // finished. The book's animation always plays, but its sound plays only for the first set.
        // Otherwise the book drops without animation, and the coffins stay 10 units up, out of
        // view.
        if (previousLevelSet == null || previousLevelSet.IsAllLevelsFinished()) {
            // 2nd Level Specific effects - apparition of the book
            StartCoroutine(AnimateObjectMove(book, new Vector3(0, -10, 0), true, previousLevelSet == null));

            yield return new WaitForSeconds(0.1f);
            List<GameObject> coffinsInStripe = coffins[stripe];
            foreach (GameObject coffin in coffinsInStripe) {
                int coffinIndex = campaign.GetLevelIndex(coffin2Level[coffin]);
                // The list is in level order, so once one coffin reaches the limit, every coffin
                // after it would as well.
                if (!gameActivated && coffinIndex >= notActivatedCoffinCount) break;
                
                StartCoroutine(AnimateObjectMove(coffin, new Vector3(0, -10, 0), false, false));

                // The current level's coffin was built from its previous state. For Finished,
                // Silver or Gold, it is replaced with the matching prefab, particle and sound;
                // other states have no case and keep the coffin as built.
                if (ProfileProvider.CurrentLevelStateChanged && ProfileProvider.CurrentLevel == coffin2Level[coffin]) {
                    switch (ProfileProvider.CurrentLevel.LevelState) {
                        case LevelState.Finished: {
                            StartCoroutine(SleepingVampireAppear(coffin, FilledCoffin, VampireAppearsParticle, WoodenCoffinAppear));
                            break;
                        }
                        case LevelState.Silver: {
                            StartCoroutine(SleepingVampireAppear(coffin, SilverCoffin, SilverParticle, EmeraldCoffinAppear));
                            break;
                        }
                        case LevelState.Gold: {
                            StartCoroutine(SleepingVampireAppear(coffin, GoldCoffin, GoldParticle, GoldCoffinAppear));
                            break;
                        }
                    }
                }
                yield return new WaitForSeconds(0.1f);
            }
        } else {
            StartCoroutine(AnimateObjectMove(book, new Vector3(0, -10, 0), false, false));
        }
    }

    /// <summary>
    /// Waits 1 s, the length of AnimateObjectMove's loop, so the coffin has landed before it is
    /// replaced with a new instance at the same position and rotation.
    /// </summary>
    private IEnumerator SleepingVampireAppear(GameObject oldCoffin, GameObject newCoffin, GameObject particle, AudioClip sound) {
        yield return new WaitForSeconds(1);
        Vector3 position = oldCoffin.transform.position;
        Quaternion rotation = oldCoffin.transform.rotation;

        Level level = coffin2Level[oldCoffin];
        // Destroy takes effect at the end of the frame, so moving LevelSelectorParticle to the new
        // coffin in this same step keeps it from being destroyed with its old parent.
        Destroy(oldCoffin);

        GameObject instantiatedCoffin = Instantiate(newCoffin, position, rotation) as GameObject;
        Instantiate(particle, position + new Vector3(0, 0.5f, 0), particle.transform.rotation);
        // Registers the new instance so that clicks on it resolve to the same level.
        coffin2Level[instantiatedCoffin] = level;

        LevelSelectorParticle.transform.parent = instantiatedCoffin.transform;
        LevelSelectorParticle.transform.position = instantiatedCoffin.transform.position;

        if (sound != null) Camera.main.gameObject.audio.PlayOneShot(sound, sfxVolume);

    }

        
    /// <summary>
    /// The loop runs 1 s but the doubled factor reaches 1 at 0.5 s, so the object holds at its end
    /// point for the second half.
    /// </summary>
    private IEnumerator AnimateObjectMove(GameObject gameObject, Vector3 desiredShift, bool playAnimation, bool playSound) {
        float startTime = Time.time;
        Vector3 desiredEndPosition = gameObject.transform.position + desiredShift;
        Vector3 startPosition = gameObject.transform.position;
                
        while (Time.time <= startTime + 1f) {
            Vector3 currentPosition = Vector3.Lerp(startPosition, desiredEndPosition, (Time.time - startTime)*2);
            gameObject.transform.position = currentPosition;                            
            yield return new WaitForSeconds(0.05f);
        }
        // Unity's == null is true for a destroyed object, so if the object was destroyed during
        // the move, the coroutine stops here without touching it.
        if (gameObject == null) yield break;
        gameObject.transform.position = desiredEndPosition;

        if (playAnimation) {
            Animation objectAnimation = gameObject.GetComponentInChildren<Animation>();
            if (objectAnimation != null) {
                objectAnimation.Play();
            }
        }

        // Plays through the moved object's own AudioSource at the stored SFX volume.
        if (playSound) {
            gameObject.audio.volume = sfxVolume;
            gameObject.audio.Play();
        }
    }

    /// <summary>
    /// The 0.5 s delay matches the point at which Click's move of the coffin to the camera reaches
    /// its end.
    /// </summary>
    private IEnumerator LoadLevel(GameObject coffin) {
        yield return new WaitForSeconds(0.5f);
        Level level = coffin2Level[coffin];
        ProfileProvider.LoadLevel(level);
    }

    void Update() {
        if (!enableInteraction) return;

        TouchControl();

        // Starts the next achievement only when none is showing. DisplayAchievementCoroutine
        // clears the flag when it finishes.
        if (achievementsQueue.Count > 0 && !displayingAchievement) {
            displayingAchievement = true;
            AchievementNames achievementName = achievementsQueue.Dequeue();
            StartCoroutine(DisplayAchievementCoroutine(achievementName));
        }
        
        // Back to main menu on ESCAPE
        if (Input.GetKeyDown(KeyCode.Escape)) {
            BackToMainMenu();
        }
    }
    
    /// <summary>
    /// A press becomes a pan once the pointer moves more than minDistanceToDrag pixels. A release
    /// that never became a pan counts as a click.
    /// </summary>
    void MouseControl() {
        // Panning by mouse wheel
        float scrollAmount = Input.GetAxis("Mouse ScrollWheel");

        if (scrollAmount != 0) {
            // Each scroll-wheel unit moves the camera 7 units in z.
            Move(new Vector3(0, 0, 7f*scrollAmount));
        }

        // Determining whether it was a drag or click
        if (Input.GetMouseButtonDown(0)) {
            mouseBehavior = MouseBehaviorEnum.motionTracking;
            origDistance = Input.mousePosition;
        } else if (Input.GetMouseButtonUp(0)) {
            Vector3 pos = Input.mousePosition;
            if (mouseBehavior != MouseBehaviorEnum.levelPanning) {
                Click(pos);
            }
            mouseBehavior = MouseBehaviorEnum.idle;
        }

        switch (mouseBehavior) {
            case MouseBehaviorEnum.motionTracking: {
                if (Vector3.Distance(origDistance, Input.mousePosition) > minDistanceToDrag) {
                    mouseBehavior = MouseBehaviorEnum.levelPanning;
                }
                break;
            }
            case MouseBehaviorEnum.levelPanning: {
                // Dragging up moves the camera toward -z, at 0.3 units per unit of mouse Y.
                float panShift = -Input.GetAxis("Mouse Y")*0.3f;
                Move(new Vector3(0, 0, panShift));
                break;
            }
        }
    }

    /// <summary>
    /// Alternates -0.1 and +0.1 in x over 10 steps of 0.05 s. An even count returns the camera to
    /// its starting x, and Move does not clamp x.
    /// </summary>
    IEnumerator Shake() {
        for (int i = 0; i < 10; i++) {
            Move(new Vector3(i%2 == 0 ? -0.1f : 0.1f, 0, 0));
            yield return new WaitForSeconds(0.05f);
        }

    }

    /// <summary>
    /// Top level graphic movement method which wraps shift by space boundaries
    /// </summary>
    /// <param name="shift">Desired movement</param>
    void Move(Vector3 shift) {
        // Only z is clamped. For example, with maxZ 0 and minZ -4, a shift of -2 from -3.5 lands
        // at -4 rather than -5.5.
        Transform tr = Camera.main.transform;
        Vector3 newPos = tr.position + shift;
        if (newPos.z > maxZ) {
            newPos.z = maxZ;
        }
        if (newPos.z < minZ) {
            newPos.z = minZ;
        }
        tr.position = newPos;
    }
        
    private void BackToMainMenu() {
        // Go back to main menu
        ProfileProvider.CurrentLevelFails = 0;
        ProfileProvider.CurrentLevelStateChanged = false;
        StartCoroutine(GameLogicCommon.LoadSceneWithSound("MainMenu", BackButtonSound, sfxVolume));
    }
    
    #region IAPListener implementation

    private void InAppPurchaseComplete() {
        // Only plays a sound; input is left as it was.
        Camera.main.audio.PlayOneShot(PositiveAchievementSound, sfxVolume);
    }
    
    private void InAppPurchaseFailed() {
        // Shakes the view, turns input back on and plays the negative sound.
        StartCoroutine(Shake());
        enableInteraction = true;
        Camera.main.audio.PlayOneShot(NegativeAchievementSound, sfxVolume);        
    }

    private void InAppPurchaseCanceled() {
        StartCoroutine(Shake());
        enableInteraction = true;
        Camera.main.audio.PlayOneShot(NegativeAchievementSound, sfxVolume);
    }

    #endregion
    
    #region GUI

    void OnGUI() {
        // GUIScale's matrix scales the GUI, so the rectangles below are in its coordinates. The
        // back button is 160 units square, 5 units from the left, with its bottom edge 20 units
        // above the bottom.
        GUI.matrix = GUIScale.Matrix();
        float realScreenWidth = GUIScale.RealScreenWidth();
        float realScreenHeigh = GUIScale.RealScreenHeight();
                
        if (GUI.Button(new Rect(5, realScreenHeigh - 160 - 20, 160, 160), BackButton,  GUIStyle.none)) {
            BackToMainMenu();
        }
    }
    
    #endregion
    
    #region Input Handle

    /// <summary>
    /// The ray reaches only 10 units and only hits CoffinsLayer colliders.
    /// </summary>
    void Click(Vector3 pos) {        
        Ray ray = Camera.main.ScreenPointToRay(pos);
        RaycastHit hit = new RaycastHit();
        if (Physics.Raycast(ray, out hit, 10, CoffinsLayer.value)) {
            if (hit.collider.name == "PurchaseBanner") {
                // A hit on the collider named "PurchaseBanner" opens the URL from
                // GameLogicCommon.GooglePlayFull and leaves input enabled.
                Application.OpenURL(GameLogicCommon.GooglePlayFull);
            } else {
                // Input is turned off so that a second tap cannot start another load while this
                // one is under way.
                enableInteraction = false;
                GameObject pickedCoffin = hit.collider.gameObject;
                MeshRenderer[] rendererComponents = pickedCoffin.GetComponentsInChildren<MeshRenderer>();
                foreach (MeshRenderer rendererComponent in rendererComponents) {
                    // Hides each child mesh named "Coffin_ground" so only the coffin itself flies
                    // off.
                    if (rendererComponent.gameObject.name == "Coffin_ground") {
                        rendererComponent.enabled = false;
                    }
                }
                Instantiate(BookParticle, pickedCoffin.transform.position, Quaternion.identity);

                // Shifting by camera position minus coffin position makes AnimateObjectMove carry
                // the coffin to the camera, arriving at 0.5 s just as LoadLevel fires.
                Vector3 shift = Camera.main.transform.position - pickedCoffin.transform.position;

                Camera.main.gameObject.audio.PlayOneShot(SelectLevelSound, sfxVolume);
                StartCoroutine(AnimateObjectMove(pickedCoffin, shift, false, false));
                StartCoroutine(LoadLevel(pickedCoffin));
            }
        }
    }

    void TouchControl() {
        int numTouches = Input.touchCount;
        

        // After release, momentum keeps moving the camera while shrinking by 0.8 each frame, for
        // example 0.5, 0.4, 0.32, until its size drops to 1e-10 or less and it is set to zero.
        if (numTouches == 0 && momentum != 0) {
            if (Mathf.Abs(momentum) <= 0.0000000001f) {
                momentum = 0;
                return;
            }
            momentum = momentum * 0.8f;
            Vector3 shiftVec = new Vector3(0, 0, momentum);
            Move(shiftVec);
            return;
        }

        if (numTouches == 0) return; 

        // Only the first touch is read.
        Touch touch = Input.touches[0];
        bool click = false;
        if (touch.phase == TouchPhase.Began) {
            touchTotalDistance = 0;
        } else if (touch.phase ==  TouchPhase.Moved || touch.phase == TouchPhase.Stationary) {
            touchTotalDistance += touch.deltaPosition.magnitude;
        } else if (touch.phase == TouchPhase.Ended) {
            // A touch released after less than 25 pixels of total movement counts as a tap.
            if (touchTotalDistance < 25) {
                click = true;
            }
        }

        if (touch.phase ==  TouchPhase.Moved || touch.phase == TouchPhase.Stationary) {
            // Dragging up gives a negative z shift. The last shift before release becomes the
            // momentum.
            momentum = -touch.deltaPosition.y / moveCoef;
            Vector3 shiftVec = new Vector3(0, 0, momentum);
            Move(shiftVec);
        }
        if (click) {
            Vector3 pos = new Vector3(touch.position.x, touch.position.y, 0);
            Click(pos);
        }
    }
    
    #endregion

    #region AchievementDisplaying
    
    /// <summary>
    /// Plays a sound chosen by the achievement's type and shows its image from Resources. The text
    /// fades in over 20 steps of 0.05 s, holds for 1 s, fades out over 5 steps, and then both are
    /// hidden.
    /// </summary>
    IEnumerator DisplayAchievementCoroutine(AchievementNames achievementName) {
        Achievement achievement = ProfileProvider.CurrentProfile().Achievements.GetAchievement(achievementName);

        // A null achievement skips the display but still clears displayingAchievement, so the
        // queue keeps moving.
        if (achievement != null) {
            if (achievement.Type == AchievementType.Positive) {
                Camera.main.audio.PlayOneShot(PositiveAchievementSound, sfxVolume);
            } else {
                Camera.main.audio.PlayOneShot(NegativeAchievementSound, sfxVolume);
            }

            GUITexture image = AchievementDisplayer.GetComponentInChildren<GUITexture>();
            string path = "Textures/GUI/Achievements/" + achievement.Image;
            image.texture = Resources.Load(path) as Texture2D;
            image.enabled = true;
            image.animation.Play();

            GUIText text = AchievementDisplayer.GetComponentInChildren<GUIText>();
            // The text starts fully transparent so that enabling it does not flash before the
            // fade-in.
            text.material.color = new Color(1, 1, 1, 0);

            text.text = Localization.ExpandString(achievement.Name, string.Empty);
            text.enabled = true;

            for (int i = 0; i < 20; i++) {
                text.material.color = new Color(1, 1, 1, i / 20.0f);
                yield return new WaitForSeconds(0.05f);
            }

            // Sets full opacity, since the last fade-in step reaches only 19/20.
            text.material.color = new Color(1, 1, 1, 1);

            yield return new WaitForSeconds(1);

            for (int i = 0; i < 5; i++) {
                text.material.color = new Color(1, 1, 1, 1 - i / 5.0f);
                yield return new WaitForSeconds(0.05f);
            }
            
            text.enabled = false;
            image.enabled = false;
        }

        displayingAchievement = false;
    }

    #endregion



}
