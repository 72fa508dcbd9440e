/// <summary>
/// Per-level controller: Awake publishes the instance as main and resets the static flags other
/// scripts read, such as paused, gameOver, showingPauseMenu and crystalsCollected, and OnDisable
/// clears them again. Update keeps realDeltaTime and isOverUI current and toggles the pause menu.
/// The static helpers AddResources, ShowDamageNumbers and ShowSpendingNumbers all go through main,
/// so Awake must have run before they are called. The resource count lives in resources and is
/// mirrored into the HUD text, whose size and colour the two bob coroutines animate.
/// </summary>
[System.Serializable]
public class GameController : UnityEngine.MonoBehaviour
{
    [System.NonSerialized]
    public static bool paused;
    public int resources;
    public tk2dTextMesh resourcesText;
    [System.NonSerialized]
    public static float realDeltaTime;
    private float lastUpdate;
    public UnityEngine.GameObject rangeIndicator;
    public tk2dSprite rangeSprite;
    public QuadRangeIndicator quadRangeIndicator;
    public UnityEngine.LayerMask buildingLayer;
    [System.NonSerialized]
    public static GameController main;
    [System.NonSerialized]
    public static bool isOverUI;
    public UnityEngine.LayerMask uiLayer;
    [System.NonSerialized]
    private UnityEngine.GameObject pausedMenu;
    [System.NonSerialized]
    public static bool showingPauseMenu;
    [System.NonSerialized]
    public static bool gameOver;
    [System.NonSerialized]
    public static int crystalsCollected;
    public UnityEngine.GameObject damageNumbers;
    public tk2dSprite noMoneySprite;

    public GameController()
    {
    }

    static GameController()
    {
    }

    public virtual void Awake()
    {
        main = this;
        crystalsCollected = 0;
        InputUtility.disableInput = false;
        LevelCutscene.cutscenePlaying = false;
        // These are fixed hierarchy paths: if an object is renamed or moved, Find returns null and
        // the GetComponent or SetActive call after it throws.
        resourcesText = (tk2dTextMesh)UnityEngine.GameObject.Find("MainCamera/HUDCamera/HUD/Anchor (UpperLeft)/Resources/Resources Text").GetComponent(typeof(tk2dTextMesh));
        pausedMenu = UnityEngine.GameObject.Find("MainCamera/Unblured HUDCamera/Anchor (MiddleCenter)/Pause Screen");
        pausedMenu.SetActive(false);
        gameOver = false;
        showingPauseMenu = false;
        UnityEngine.Time.timeScale = 1;
        paused = false;
        rangeSprite = (tk2dSprite)rangeIndicator.GetComponent(typeof(tk2dSprite));
        lastUpdate = UnityEngine.Time.realtimeSinceStartup;
        useGUILayout = false;
        // The 250 bonus applies only in levels that start with crystals and only when the saved
        // upgrade level is 2, so 100 becomes 350.
        if ((resources > 0) && (MyPlayerPrefs.GetInt("startingcrystalsupgrade") == 2))
            resources += 250;
        resourcesText.text = resources.ToString();
        resourcesText.Commit();
    }

    public virtual void OnDisable()
    {
        // Static flags outlive the scene, so they are reset here to keep the next scene from
        // starting paused or over.
        gameOver = false;
        showingPauseMenu = false;
        UnityEngine.Time.timeScale = 1;
        paused = false;
    }

    public virtual void Update()
    {
        // While input is disabled lastUpdate is not refreshed, so the first realDeltaTime
        // afterwards spans the whole disabled time.
        if (InputUtility.disableInput)
            return;
        
        // Skipped while paused so the zero time scale set by Pause is kept. Otherwise every frame
        // forces the scale back to 1, or to 5 with Tab in the editor, and fixedDeltaTime grows
        // with it (0.15 at 5×) so physics still steps about every 0.03 real seconds.
        if (!paused && (UnityEngine.Time.timeScale > 0))
        {
            if (UnityEngine.Input.GetKey(UnityEngine.KeyCode.Tab) && UnityEngine.Application.isEditor)
            {
                UnityEngine.Time.timeScale = 5;
                UnityEngine.Time.fixedDeltaTime = 0.03f * UnityEngine.Time.timeScale;
            }
            else
            {
                UnityEngine.Time.timeScale = 1;
                UnityEngine.Time.fixedDeltaTime = 0.03f * UnityEngine.Time.timeScale;
            }
        }
        
        // Measured with the real-time clock, so it keeps counting while timeScale is 0.
        realDeltaTime = UnityEngine.Time.realtimeSinceStartup - lastUpdate;
        lastUpdate = UnityEngine.Time.realtimeSinceStartup;
        
        UnityEngine.Ray ray = UnityEngine.Camera.main.ScreenPointToRay(UnityEngine.Input.mousePosition);
        // True when the ray from the main camera through the mouse hits anything on uiLayer within
        // 3000 units.
        isOverUI = UnityEngine.Physics.Raycast(ray, 3000, uiLayer);
        
        // Pause toggles, so the same menu button both opens and closes the pause screen.
        if (InControl.InputManager.ActiveDevice.MenuWasPressed)
            Pause();
    }

    public virtual void SetRangeSprite(string s)
    {
        rangeSprite.SetSprite(s);
    }

    /// <summary>
    /// size is a radius: the circle sprite is scaled to the diameter on all axes (5 gives 10) and
    /// dropped to y = 0, and isQuad picks which of the two indicators shows. A size of 0 or less
    /// hides both.
    /// </summary>
    public virtual void SetRangeIndicator(float size, UnityEngine.Vector3 pos, bool isQuad)
    {
        if (size > 0)
        {
            pos.y = 0;
            float indicatorDoubleSize = size * 2;
            
            if (isQuad)
            {
                rangeIndicator.GetComponent<UnityEngine.Renderer>().enabled = false;
                quadRangeIndicator.Show();
            }
            else
            {
                rangeIndicator.GetComponent<UnityEngine.Renderer>().enabled = true;
                quadRangeIndicator.Hide();
            }
            
            quadRangeIndicator.transform.position = pos + new UnityEngine.Vector3(0, 0, 0.886f);
            rangeIndicator.transform.position = pos;
            rangeIndicator.transform.localScale = new UnityEngine.Vector3(indicatorDoubleSize, indicatorDoubleSize, indicatorDoubleSize);
            quadRangeIndicator.SetRange(size);
            
            return;
        }
        
        rangeIndicator.GetComponent<UnityEngine.Renderer>().enabled = false;
        quadRangeIndicator.Hide();
    }

    public virtual void HideRangeIndicator()
    {
        rangeIndicator.GetComponent<UnityEngine.Renderer>().enabled = false;
        quadRangeIndicator.Hide();
    }

    /// <summary>
    /// Negative amounts spend; only positive ones count toward crystalsCollected, and the collect
    /// bob plays either way.
    /// </summary>
    public static void AddResources(int amount)
    {
        main.resources += amount;
        main.resourcesText.text = main.resources.ToString();
        main.resourcesText.Commit();
        main.CollectMoneyBob();
        
        if (amount > 0)
            crystalsCollected += amount;
    }

    // Commander.Kill() sends it: the Commander comes back at the HQ, at full health (People.OnEnable)
    public virtual void RespawnCommander(int delay)
    {
        StartCoroutine(RespawnCommanderAfter(delay));
    }

    public virtual System.Collections.IEnumerator RespawnCommanderAfter(int delay)
    {
        // WaitForSeconds uses scaled time, so the delay stretches while the game is paused.
        yield return new UnityEngine.WaitForSeconds(delay);
        // The HQ is looked up by name at respawn time, so if no object named HQ exists this line
        // throws.
        Commander.main.transform.position = UnityEngine.GameObject.Find("HQ").transform.position;
        Commander.main.gameObject.SetActive(true);
    }

    public virtual void Pause()
    {
        paused = !paused;
        
        // Pausing stops scaled time entirely, which is why coroutines that must animate during the
        // pause use realtimeSinceStartup.
        if (paused)
        {
            UnityEngine.Time.timeScale = 0;
            pausedMenu.SetActive(true);
            showingPauseMenu = true;
        }
        else
        {
            UnityEngine.Time.timeScale = 1;
            pausedMenu.SetActive(false);
            showingPauseMenu = false;
        }
        
        AudioManager.SetPausedAudioMix(paused);
    }

    public virtual void CollectMoneyBob()
    {
        // Restarting by name means a new collection restarts the bob instead of stacking a second
        // one.
        StopCoroutine("MoneyTextBobCollect");
        StartCoroutine("MoneyTextBobCollect");
    }

    public virtual void NotEnoughMoney()
    {
        StopCoroutine("MoneyTextBob");
        StartCoroutine("MoneyTextBob");
    }

    public virtual System.Collections.IEnumerator MoneyTextBobCollect()
    {
        float start = UnityEngine.Time.realtimeSinceStartup;
        
        main.resourcesText.scale = new UnityEngine.Vector3(15, 15, 15);
        main.resourcesText.Commit();
        
        // Over 0.25 s of real time the text shrinks from 15 to 10 and fades from magenta to white;
        // at 0.125 s it is 12.5 and halfway. The lines after the loop set the end state exactly,
        // since the last frame may stop short of it.
        while ((UnityEngine.Time.realtimeSinceStartup - start) < 0.25f)
        {
            yield return null;
            
            float prog = UnityEngine.Time.realtimeSinceStartup - start;
            
            main.resourcesText.color = UnityEngine.Color.Lerp(UnityEngine.Color.magenta, UnityEngine.Color.white, (UnityEngine.Time.realtimeSinceStartup - start) * 4);
            main.resourcesText.scale = new UnityEngine.Vector3(15 - (prog * 20), 15 - (prog * 20), 15 - (prog * 20));
            main.resourcesText.Commit();
        }
        
        main.resourcesText.color = new UnityEngine.Color(1, 1, 1, 1);
        main.resourcesText.scale = new UnityEngine.Vector3(10, 10, 10);
        main.resourcesText.Commit();
    }

    public virtual System.Collections.IEnumerator MoneyTextBob()
    {
        float start = UnityEngine.Time.realtimeSinceStartup;
        
        main.resourcesText.color = UnityEngine.Color.red;
        main.resourcesText.scale = new UnityEngine.Vector3(15, 15, 15);
        main.resourcesText.Commit();

        // Unity null check, so levels without the sprite skip its flash.
        if (noMoneySprite)
            noMoneySprite.color = UnityEngine.Color.white;

        while ((UnityEngine.Time.realtimeSinceStartup - start) < 0.25f)
        {
            yield return null;
            float prog = UnityEngine.Time.realtimeSinceStartup - start;
            main.resourcesText.color = UnityEngine.Color.Lerp(UnityEngine.Color.red, UnityEngine.Color.white, (UnityEngine.Time.realtimeSinceStartup - start) * 4);
            main.resourcesText.scale = new UnityEngine.Vector3(15 - (prog * 20), 15 - (prog * 20), 15 - (prog * 20));
            main.resourcesText.Commit();

            if (noMoneySprite)
            {
                UnityEngine.Color spriteColour = noMoneySprite.color;
                // Sprite alpha falls from 1 to 0 across the same 0.25 s.
                spriteColour.a = 1 - (prog * 4);
                noMoneySprite.color = spriteColour;
            }
        }

        main.resourcesText.color = new UnityEngine.Color(1, 1, 1, 1);
        main.resourcesText.scale = new UnityEngine.Vector3(10, 10, 10);
        main.resourcesText.Commit();

        if (noMoneySprite)
        {
            UnityEngine.Color spriteColour = noMoneySprite.color;
            spriteColour.a = 0;
            noMoneySprite.color = spriteColour;
        }
    }

    public static DamageNumber ShowDamageNumbers(float damage, UnityEngine.Color colour, UnityEngine.Vector3 position)
    {
        // The prefab is spawned at position first, so SetDamage records that position as its
        // start.
        DamageNumber damageNumber = (DamageNumber)CacheManager.Instantiate(main.damageNumbers, position, UnityEngine.Quaternion.identity).GetComponent(typeof(DamageNumber));
        damageNumber.SetDamage(damage, colour);
        return damageNumber;
    }

    public static DamageNumber ShowSpendingNumbers(float damage, UnityEngine.Color colour, UnityEngine.Vector3 position)
    {
        DamageNumber damageNumber = (DamageNumber)CacheManager.Instantiate(main.damageNumbers, position, UnityEngine.Quaternion.identity).GetComponent(typeof(DamageNumber));
        damageNumber.SetSpending(damage, colour);
        return damageNumber;
    }

    public virtual void Main()
    {
    }
}
