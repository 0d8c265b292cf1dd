/*
 * Runs the game's home screen window. Awake finds the child widgets by hierarchy path, wires the
 * shop, missions and settings buttons, and builds sign-in, achievement, leaderboard and gifting
 * buttons by cloning the leaderboards button and giving them sprites from an Android atlas loaded
 * at runtime. Awake also grants any mystery box part drops still pending in player data.
 * OnActivate fills the sale counters and caches one sale-with-timer item per category. Update then
 * refreshes the settings badge, those sale timers and the social sign-in icon each frame until
 * OnDeactivate sets stopRefresh. Because the social and gifting buttons are copies of the
 * leaderboards button, that button must be found before either setup method runs.
 */
using System;
using System.Collections;
using UnityEngine;

/// <summary>
/// _homeOverlay, AnimationClose and SetBackButtonAction are used here but not declared in this
/// class, so they come from the base class chain.
/// </summary>
public class HomeScreen : BaseHomeScreen
{
   private const float settingsSideOffset = 210f;
   private UISimpleButton _weaponsButton;
   private UISimpleButton _consumablesButton;
   private VIPEventButton _vipEventButton;
   private VIPEventScreen _vipEventScreen;
   private MissionArrowsButton _missionsButton;
   private UISimpleButton _avatarUpgradesButton;
   private UISimpleButton _settingsButton;
   private UISimpleButton _leaderboardsButton;
   private UISimpleButton _robocopButton;
   private UILabel _settingsBadge;
   /// <summary>
   /// Starts at -1 and is passed by reference to HelpShiftHelper.UpdateBadgeLabel in Awake and in
   /// every Update, so any value the helper writes back is kept between calls.
   /// </summary>
   private int _settingsBadgeAmount = -1;
   private GameObject androidAtlas;
   private const float avatarUpgradesSettingsOffset = 500f;
   private const float itemsButtonOffset = 800f;
   private const float weaponsButtonOffset = 1100f;
   /// <summary>
   /// Each category (consumables, weapons, suit upgrades) has a count root and label plus a timer
   /// root and label under its button. Awake fills them, OnActivate sets the counts and Update
   /// drives the timers.
   /// </summary>
   private Transform _consumablesSaleCountRoot;
   private UILabel _consumablesSaleCountLabel;
   private Transform _consumablesSaleTimerRoot;
   private UILabel _consumablesSaleTimerLabel;
   private Transform _weaponsSaleCountRoot;
   private UILabel _weaponsSaleCountLabel;
   private Transform _weaponsSaleTimerRoot;
   private UILabel _weaponsSaleTimerLabel;
   private Transform _suitSaleCountRoot;
   private UILabel _suitSaleCountLabel;
   private Transform _suitSaleTimerRoot;
   private UILabel _suitSaleTimerLabel;
   /// <summary>
   /// Static, so it is shared by every HomeScreen instance for the life of the process. Only the
   /// first Start to run sees it as true.
   /// </summary>
   private static bool _firstRun = true;
   private Transform _buttonsTransform;
   private Transform _leftObjectsTransform;
   private Transform _rightObjectsTransform;
   private UIAnimationMoveAbsolute _backButtonAnimation;
   /// <summary>
   /// These hold the sale-with-timer item per category. OnActivate sets them, and Update passes
   /// them by reference to UpdateTimerAndCounter, which may replace them.
   /// </summary>
   private CommonShopItem _saleWithTimerConsumable;
   private CommonShopItem _saleWithTimerWeapon;
   private CommonShopItem _saleWithTimerSuit;

   public static HomeScreen Open()
   {
      // Delegates to the generic NUIWindow opener and returns the window it gives back.
      return NUIWindow.Open<HomeScreen>();
   }

   private void Awake()
   {
      // Loads the atlas prefab, instantiates it and marks it DontDestroyOnLoad so it survives
      // scene loads. The setup methods below read their UIAtlas from it, so it must exist before
      // they run.
      if(!androidAtlas)
      {
         androidAtlas = (GameObject)Instantiate(Resources.Load<GameObject>("Android/AndroidAtlas"));
         DontDestroyOnLoad(androidAtlas);
      }

      GameObject lAdditions = transform.Find("Logo/Flag/Background/Plane").gameObject;

      // Integer test for an aspect ratio of 16:9 or wider, with no float division. At 1920x1080
      // both sides are 17280, so it passes. At 1024x768 it is 9216 against 12288, so it fails and
      // the plane keeps its X scale.
      if (lAdditions != null && Screen.width * 9 >= Screen.height * 16)
      {
         Util.SetScaleX(lAdditions.transform, 5400f);
      }     

      // Registers this screen with the back key manager only when that singleton exists.
      if (BackKeyManager.Instance != null)
         BackKeyManager.Instance.SetHomeScreen(this);

      GetComponent<UISimpleButton>(ref _weaponsButton,    "Bottom/AnimationBottom/Buttons/Center/WeaponsButton");
      GetComponent<UISimpleButton>(ref _consumablesButton,"Bottom/AnimationBottom/Buttons/Center/ConsumablesButton");
      GetComponent<VIPEventButton>(ref _vipEventButton,   "Bottom/AnimationBottom/Buttons/Center/VIPEventButton");
      GetComponent<VIPEventScreen>(ref _vipEventScreen,   "VIPEventInfo");
      GetComponent<MissionArrowsButton>(ref _missionsButton,  "Bottom/AnimationBottom/Buttons/MissionsButton");

      GetComponent<UISimpleButton>(ref _avatarUpgradesButton, "Bottom/AnimationBottom/Buttons/Center/AvatarUpgradesButton");
      GetComponent<UISimpleButton>(ref _settingsButton,   "Bottom/AnimationBottom/Buttons/SettingsButton");
      GetComponent<UILabel>(ref _settingsBadge, "Bottom/AnimationBottom/Buttons/SettingsButton/Badge/Label");

      GetComponent<Transform>(ref _consumablesSaleCountRoot, "Bottom/AnimationBottom/Buttons/Center/ConsumablesButton/SaleCount");
      GetComponent<UILabel>(ref _consumablesSaleCountLabel, "Bottom/AnimationBottom/Buttons/Center/ConsumablesButton/SaleCount/Label");
      GetComponent<Transform>(ref _consumablesSaleTimerRoot, "Bottom/AnimationBottom/Buttons/Center/ConsumablesButton/SaleTimer");
      GetComponent<UILabel>(ref _consumablesSaleTimerLabel, "Bottom/AnimationBottom/Buttons/Center/ConsumablesButton/SaleTimer/Label");

      GetComponent<Transform>(ref _weaponsSaleCountRoot, "Bottom/AnimationBottom/Buttons/Center/WeaponsButton/SaleCount");
      GetComponent<UILabel>(ref _weaponsSaleCountLabel, "Bottom/AnimationBottom/Buttons/Center/WeaponsButton/SaleCount/Label");
      GetComponent<Transform>(ref _weaponsSaleTimerRoot, "Bottom/AnimationBottom/Buttons/Center/WeaponsButton/SaleTimer");
      GetComponent<UILabel>(ref _weaponsSaleTimerLabel, "Bottom/AnimationBottom/Buttons/Center/WeaponsButton/SaleTimer/Label");

      GetComponent<Transform>(ref _suitSaleCountRoot, "Bottom/AnimationBottom/Buttons/Center/AvatarUpgradesButton/SaleCount");
      GetComponent<UILabel>(ref _suitSaleCountLabel, "Bottom/AnimationBottom/Buttons/Center/AvatarUpgradesButton/SaleCount/Label");
      GetComponent<Transform>(ref _suitSaleTimerRoot, "Bottom/AnimationBottom/Buttons/Center/AvatarUpgradesButton/SaleTimer");
      GetComponent<UILabel>(ref _suitSaleTimerLabel, "Bottom/AnimationBottom/Buttons/Center/AvatarUpgradesButton/SaleTimer/Label");

      // Fills the settings badge once at start. Update keeps it current afterwards.
      HelpShiftHelper.UpdateBadgeLabel(ref _settingsBadgeAmount, _settingsBadge);

      GetComponent<UISimpleButton>(ref _robocopButton,    "Right/Objects/RobocopButton");

      //Clicks callbacks

      _weaponsButton.onClick += () =>
      {
         // Each shop button hides the VIP event info first. It then passes the screen-opening call
         // to AnimationClose as a callback instead of opening the shop directly.
         _vipEventScreen.Deactivate();
         AnimationClose(MainSingleton.NUI.OpenShopScreenWeapons);
      };

      _consumablesButton.onClick += () =>
      {
         _vipEventScreen.Deactivate();
         AnimationClose(MainSingleton.NUI.OpenShopScreenItems);
      };

      _missionsButton.onClick += () =>
      {
         _vipEventScreen.Deactivate();

         AnimationClose(() =>
         {
            // The map transition runs as a coroutine from inside the close callback, so it can
            // wait a frame while a tutorial is present.
            StartCoroutine(GotoMap());
         });
      };

      _avatarUpgradesButton.onClick += () =>
      {
         _vipEventScreen.Deactivate();
         AnimationClose(MainSingleton.NUI.OpenShopScreenSuits);
      };

      // This button is the template that SetupSocialButtons and SetupGiftingButton clone, so this
      // lookup must stay ahead of those calls.
      GetComponent<UISimpleButton>(ref _leaderboardsButton, "LeftTop/Objects/LeaderboardsButton");

      _settingsButton.onClick += () =>
      {
         // Settings opens as a popup on top of the home screen with no close animation.
         MainSingleton.NUI.ShowSettingsPopup();
      };

      if (_leaderboardsButton)
      {
         _leaderboardsButton.onClick += () =>
         {
            
         };
      }

      
      GetComponent<Transform>(ref _leftObjectsTransform, "LeftTop/Objects");
      
      GetComponent<Transform>(ref _rightObjectsTransform, "Right/Objects");
    
      GetComponent<Transform>(ref _buttonsTransform, "Bottom/AnimationBottom/Buttons");

      // The social buttons are created first and then hidden with isVisible set to false. The
      // achievement and leaderboard buttons stay hidden until the sign-in button toggles them.
      SetupSocialButtons();
      isVisible = false;
      ToggleSocialButtons(isVisible);
      // Clears stopRefresh so Update can refresh the social icon before the first OnActivate.
      stopRefresh = false;
      
      SetupGiftingButton();
      
      // Settles pending mystery box drops. For each mystery box in the shop config whose stored
      // dropped item id is non-empty, the part is given and recorded as last rewarded only if the
      // id resolves to a MysteryBoxPartShopItem.
      foreach (var mysteryBoxItem in MainSingleton.ShopData.ShopConfig.GetItemsByType<MysteryBoxShopItem>())
      {
         if (!string.IsNullOrEmpty(MainSingleton.PlayerData.GetDroppedMysteryBoxItem(mysteryBoxItem.id)))
         {
            var dropItem = MainSingleton.ShopData.ShopConfig.FindItemById(MainSingleton.PlayerData.GetDroppedMysteryBoxItem(mysteryBoxItem.id));
            if (dropItem != null && dropItem is MysteryBoxPartShopItem)
            {
               (dropItem as MysteryBoxPartShopItem).Give();
               MainSingleton.PlayerData.LastRewardedMysteryBoxId = mysteryBoxItem.id;
               MainSingleton.PlayerData.LastRewardedMysteryBoxItemId = (dropItem as MysteryBoxPartShopItem).id;
            }

            // Clearing the stored drop and taking one spin from the count happen even when the id
            // did not resolve to a part. Such a drop is discarded, but it still uses a spin.
            MainSingleton.PlayerData.SetDroppedMysteryBoxItem(mysteryBoxItem.id, string.Empty);
            MainSingleton.PlayerData.AddMysteryBoxSpinCount(mysteryBoxItem.id, -1);
         }
      }
   }
   
   private System.Collections.IEnumerator GotoMap()
   {
      // When a tutorial root exists, the switch to the map view waits one frame. Otherwise it
      // happens right away.
      if (MainSingleton.TutorialRoot != null)
      {
         yield return null;
      }

      MapFlowScript.GoToView(MapFlowScript.TypeView.Map);
   }

   private void OnEnable()
   {
      // The VIP event polling starts only after the tutorial is completed. OnEnable runs on every
      // enable, and each run starts a new coroutine.
      if (MainSingleton.IsTutorialCompleted)
      {
         StartCoroutine(VIPEventCheck());
      }

     
      // Hides the achievement and leaderboard buttons whenever the screen is enabled again.
      ToggleSocialButtons(false);
   }
   
   private IEnumerator VIPEventCheck()
   {
      // The first check waits one frame. After that the loop asks the VIP events service to check
      // once per second for as long as the coroutine runs.
      yield return null;

      while (true)
      {
         MainSingleton.VIPEventsService.CheckEvent();
         yield return new WaitForSeconds(1f);
      }
   }

   private void Start()
   {
      // On the first home screen of the process, each child UIAnimation's Time is set to its
      // totalDuration, so they begin at their end point. Later instances keep their default
      // animation time.
      if (_firstRun)
      {
         _firstRun = false;

         UIAnimation[] animations = GetComponentsInChildren<UIAnimation>();
         foreach (UIAnimation animation in animations)
         {
            animation.Time = animation.totalDuration;
         }
      }
      
      // Applies the shared distortion font material to the labels of the four main buttons.
      UIUtil.SetMaterial(_avatarUpgradesButton.textLabel, MainSingleton.NUI.effectsManager.fontDistortion);
      UIUtil.SetMaterial(_weaponsButton.textLabel, MainSingleton.NUI.effectsManager.fontDistortion);
      UIUtil.SetMaterial(_consumablesButton.textLabel, MainSingleton.NUI.effectsManager.fontDistortion);
      UIUtil.SetMaterial(_missionsButton.textLabel, MainSingleton.NUI.effectsManager.fontDistortion);
      
      // Searches up the hierarchy for the camera that renders this screen and sets it to clear
      // only depth.
      Camera cam = Util.FindComponentUpwards<Camera>(gameObject);
      
      if (cam)
      {
         //Camera Clear flags - Depth only
         cam.clearFlags = CameraClearFlags.Depth;
      }
   }

	private void Update ()
	{
		
		// Refreshed every frame, and the badge amount is carried by reference between calls.
		HelpShiftHelper.UpdateBadgeLabel(ref _settingsBadgeAmount, _settingsBadge);
      
		// fix for default unity clearFlags value, which eats removed camera
		MainSingleton.NUI.uiCamera.cachedCamera.clearFlags = CameraClearFlags.Depth;
      
      // The category keys "items", "weapons" and "suits" must match the ones used in OnActivate.
      // Otherwise the cached item and the labels refer to different sale groups.
      CommonShopItem.UpdateTimerAndCounter(ref _saleWithTimerConsumable, _consumablesSaleTimerRoot, _consumablesSaleCountRoot, _consumablesSaleTimerLabel, _consumablesSaleCountLabel,"items");
      CommonShopItem.UpdateTimerAndCounter(ref _saleWithTimerWeapon, _weaponsSaleTimerRoot, _weaponsSaleCountRoot, _weaponsSaleTimerLabel, _weaponsSaleCountLabel,"weapons");
      CommonShopItem.UpdateTimerAndCounter(ref _saleWithTimerSuit, _suitSaleTimerRoot, _suitSaleCountRoot, _suitSaleTimerLabel, _suitSaleCountLabel,"suits");

      // Social icon refresh is skipped once OnDeactivate has set stopRefresh or the component is
      // disabled.
      if (enabled && !stopRefresh)
      {
         RefreshSocialButton();
          
      }
   }

   protected override void OnActivate()
   {
      // stopRefresh is cleared before the base activation runs, so refreshing is allowed again
      // from this point. Passing null to SetBackButtonAction sets no back action for this screen.
      stopRefresh = false;
      base.OnActivate();
      SetBackButtonAction(null);

      // if HomeScreenOverlay is present show it
      if(_homeOverlay != null)
         _homeOverlay.ShowBlackSuitInfo(true);

      PlayAppearAnimation();

      // Sale counts are set once per activation. Only the timers are updated each frame.
      CommonShopItem.SetSaleCount(_consumablesSaleCountRoot, _consumablesSaleCountLabel,"items");
      CommonShopItem.SetSaleCount(_weaponsSaleCountRoot, _weaponsSaleCountLabel,"weapons");
      CommonShopItem.SetSaleCount(_suitSaleCountRoot, _suitSaleCountLabel,"suits");

      // Caches the current timed sale item per category for Update to tick. Re-reading them here
      // picks up sales that changed while the screen was inactive.
      _saleWithTimerConsumable = CommonShopItem.GetSaleWithTimerItem("items");
      _saleWithTimerWeapon = CommonShopItem.GetSaleWithTimerItem("weapons");
      _saleWithTimerSuit = CommonShopItem.GetSaleWithTimerItem("suits");
   }

   protected override void OnDeactivate()
   {
      // Stops the per-frame social icon refresh while the screen is inactive.
      stopRefresh = true;
      base.OnDeactivate();
   }

   private void PlayAppearAnimation()
   {
      
   }

   protected override void OnLayout()
   {
      // Puts the missions button at half the screen width minus 210. With UIUtil.ScreenWidth() at
      // 1280, sideOffset is 640 and settingsOffset is -430, so the button goes to local X 430.
      float sideOffset = UIUtil.ScreenWidth() * 0.5f;
      float settingsOffset = -sideOffset + settingsSideOffset;

      Util.SetLocalX(_missionsButton.transform, -settingsOffset);
      // The social icon is also refreshed on layout, not only from Update.
      RefreshSocialButton();
      
   }

   public Vector4 GetWeaponPlateWindow()
   {
      // Always returns the zero vector.
      Vector4 offsets = new Vector4(0, 0, 0, 0);
      return offsets;
   }

   public UISimpleButton weaponsButton
   {
      get { return _weaponsButton; }
   }
   public UISimpleButton consumablesButton
   {
      get { return _consumablesButton; }
   }
   public MissionArrowsButton missionsButton
   {
      get { return _missionsButton; }
   }
   public VIPEventButton vipEventButton
   {
      get { return _vipEventButton; }
   }
   public VIPEventScreen vipEventScreen
   {
      get { return _vipEventScreen; }
   }

   public void ShowAdditions(bool state)
   {
      // Turns the logo's Flag/Center child on or off. The lookup result is used without a null
      // check.
      Util.FindComponentInChilds<Transform>(transform, "Logo/Flag/Center").gameObject.SetActive(state);
   }

   public void HideFullRobocop()
   {
   }

   private void ShowFullRobocop()
   {
   }

   #region Social
   /// <summary>
   /// The clones created by SetupSocialButtons. Each is kept both as its GameObject and as its
   /// UISimpleButton.
   /// </summary>
   UISimpleButton _signInButton;
   GameObject _signInButtonObject;
   UISimpleButton _achivementButton;
   GameObject _achivementButtonObject;
   UISimpleButton _leaderBoardButton;
   GameObject _leaderBoardButtonObject;
   /// <summary>
   /// Holds the last visibility applied by ToggleSocialButtons. The sign-in click inverts it.
   /// </summary>
   bool isVisible;

   bool stopRefresh;
   public void RefreshSocialButton()
   {
      // Icon index on Amazon builds is 5 whether signed in or not. On other builds it is 6 when
      // signed in and 4 when signed out. Being signed out also hides the child social buttons.
      if (_signInButtonObject && _signInButton)
      {
         if (ASocial_Wrapper.Instance.IsSignedIn)
         {
            if (AJavaTools.Properties.IsBuildAmazon())
            {
               ChangeIconSprite(ref _signInButton, 5);
            }
            else
            {
               ChangeIconSprite(ref _signInButton, 6);
            }
         }
         else
         {
            if (AJavaTools.Properties.IsBuildAmazon())
            {
               ChangeIconSprite(ref _signInButton, 5);
            }
            else
            {
               ChangeIconSprite(ref _signInButton , 4);
            }

            ToggleSocialButtons(false);
         }
      }
   }

   public void ChangeIconSprite(ref UISimpleButton sprite, int index)
   {
      // Every link from the button to its Icon sprite's atlas is checked, and the index must be
      // below the atlas sprite count. If any check fails, the sprite is left unchanged and nothing
      // is reported.
      if(sprite != null && sprite.enabled  && sprite.gameObject != null && Util.FindChild(sprite.gameObject, "Icon") != null && Util.FindChild(sprite.gameObject, "Icon").GetComponent<UISprite>() != null && Util.FindChild(sprite.gameObject, "Icon").GetComponent<UISprite>().atlas != null && Util.FindChild(sprite.gameObject, "Icon").GetComponent<UISprite>().atlas.spriteList.Count > index)
      {
         // The icon takes the name of the atlas's index-th sprite, so the indexes used here depend
         // on the order of sprites in the Android atlas.
         Util.FindChild(sprite.gameObject, "Icon").GetComponent<UISprite>().spriteName = Util.FindChild(sprite.gameObject, "Icon").GetComponent<UISprite>().atlas.spriteList[index].name;
      }
   }

   void SetupSocialButtons()
   {
      // Each clone is created only if its object is not already set. The name is assigned before
      // the path lookup, because GetComponent finds the button through that name.
      if (!_signInButtonObject)
      {
         _signInButtonObject = Instantiate(_leaderboardsButton.gameObject) as GameObject;
         _signInButtonObject.transform.parent = _leaderboardsButton.gameObject.transform.parent;
         _signInButtonObject.transform.position = _leaderboardsButton.gameObject.transform.position;
         _signInButtonObject.name = "SignInButtonObject";
         GetComponent<UISimpleButton>(ref _signInButton, "LeftTop/Objects/SignInButtonObject");

         // The icon is switched to the Android atlas, and the background uses the "Colored_Trim"
         // sprite.
         Util.FindChild(_signInButton, "Icon").GetComponent<UISprite>().atlas = androidAtlas.GetComponent<UIAtlas>();
         Util.FindChild(_signInButton, "Background").GetComponent<UISprite>().spriteName = "Colored_Trim";



         // Scales the clone by 2 x 1.75, moves it to local (128, -380) and gives it a 100 x 100
         // collider. The gifting button uses the same settings but sits at Y -175.
         Util.SetScale(_signInButtonObject.gameObject.transform, 2f, 1.75f, 1f);
         Util.SetLocal(_signInButtonObject.gameObject.transform, 128f, -380f, 1f);
         _signInButtonObject.GetComponent<BoxCollider>().size = new Vector3(100f,100f,1f);
         Util.SetLocalZ(Util.FindChild(_signInButtonObject, "Icon").transform, -10f);
         _signInButton.Type = ENUIElementType.BACK_BUTTON;

         // Called after the scale above has been applied, so the button reads the new 2 x 1.75
         // scale.
         _signInButton.ResetOriginalScale();
         Util.FindChild(_signInButton, "Background").AddComponent<UIAnimationShaderBlick>();
         Util.FindChild(_signInButton, "Background").GetComponent<UIAnimationShaderBlick>().SetBlickType(BlickMaterialType.BLICK_TYPE_3);
         // Registers the background sprite with the button's backgrounds list.
         _signInButton.backgrounds.Add(Util.FindChild(_signInButton, "Background").GetComponent<UISprite>());

         if (_signInButton)
         {
            _signInButton.onPress += (bool isPressed) =>
            {
               if (_signInButton.isPressed)
               {
                  // A press dims the background to a quarter of its current alpha. Release or
                  // losing hover restores alpha to 1.
                  Util.FindChild(_signInButton, "Background").GetComponent<UISprite>().alpha *= 0.25f;
               }
               else
               {
                  Util.FindChild(_signInButton, "Background").GetComponent<UISprite>().alpha = 1;
               }
            };

            _signInButton.onHover += (bool isHovering) =>
            {
               if (!isHovering)
               {
                  Util.FindChild(_signInButton, "Background").GetComponent<UISprite>().alpha = 1;
               }
            };

            _signInButton.onClick += () =>
            {
               // When signed in, Amazon builds open achievements directly. Other builds show or
               // hide the achievement and leaderboard buttons. When signed out, every build starts
               // sign-in.
               if (ASocial_Wrapper.Instance.IsSignedIn)
               {
                  if (AJavaTools.Properties.IsBuildAmazon())
                  {
                     ASocial_Wrapper.Instance.ShowAchievements();
                  }
                  else
                  {
                     ToggleSocialButtons(!isVisible);
                  }
               }
               else
               {
                  ASocial_Wrapper.Instance.SignIn();
               }

            };
         }
      }


      if (!_achivementButtonObject)
      {
         _achivementButtonObject = Instantiate(_leaderboardsButton.gameObject) as GameObject;
         // Parented to the sign-in button, so it moves with that button and is found under the
         // SignInButtonObject path. Its local X of 120 puts it beside the sign-in button, and the
         // leaderboard button sits at 240.
         _achivementButtonObject.transform.parent = _signInButton.transform;
         
         Util.SetScale(_achivementButtonObject.transform, 1f, 1f, 1f);
         _achivementButtonObject.name = "AchivementButtonObject";
         GetComponent<UISimpleButton>(ref _achivementButton, "LeftTop/Objects/SignInButtonObject/AchivementButtonObject");

         Util.FindChild(_achivementButton, "Icon").GetComponent<UISprite>().atlas = androidAtlas.GetComponent<UIAtlas>();

         var go = Util.FindChild(_achivementButton, "Icon");
         // Scales the icon to 45 x 65, which the leaderboard icon does not get.
         Util.SetScale(go.transform, 45, 65, 1);
         Util.FindChild(_achivementButton, "Background").GetComponent<UISprite>().spriteName = "Colored_Trim";

         Util.SetLocal(_achivementButtonObject.gameObject.transform, 120f, 0f, 0f);
         _achivementButton.Type = ENUIElementType.BACK_BUTTON;
         Util.FindChild(_achivementButton, "Background").AddComponent<UIAnimationShaderBlick>();
         Util.FindChild(_achivementButton, "Background").GetComponent<UIAnimationShaderBlick>().SetBlickType(BlickMaterialType.BLICK_TYPE_3);
         _achivementButton.backgrounds.Add(Util.FindChild(_achivementButton, "Background").GetComponent<UISprite>());
         // Uses atlas sprite 1 for achievements, and the leaderboard button uses sprite 2. The
         // call is skipped if the atlas has too few sprites.
         ChangeIconSprite(ref _achivementButton, 1);



         if (_achivementButton)
         {
            _achivementButton.onPress += (bool isPressed) =>
            {
               if (_achivementButton.isPressed)
               {
                  Util.FindChild(_achivementButton, "Background").GetComponent<UISprite>().alpha *= 0.25f;
               }
               else
               {
                  Util.FindChild(_achivementButton, "Background").GetComponent<UISprite>().alpha = 1;
               }
            };

            _achivementButton.onHover += (bool isHovering) =>
            {
               if (!isHovering)
               {
                  Util.FindChild(_achivementButton, "Background").GetComponent<UISprite>().alpha = 1;
               }
            };

            _achivementButton.onClick += () =>
            {
               if (ASocial_Wrapper.Instance.IsSignedIn)
               {
                  // Signed-in players see achievements; otherwise the same tap starts sign-in.
                  ASocial_Wrapper.Instance.ShowAchievements();
               }
               else
               {
                  ASocial_Wrapper.Instance.SignIn();
               }
            };
         }
      }


      if (!_leaderBoardButtonObject)
      {
         _leaderBoardButtonObject = Instantiate(_leaderboardsButton.gameObject) as GameObject;
         // Set up like the achievement button but placed 240 to the right under the sign-in
         // button.
         _leaderBoardButtonObject.transform.parent = _signInButton.transform;

         Util.SetScale(_leaderBoardButtonObject.transform, 1f, 1f, 1f);
         _leaderBoardButtonObject.name = "LeaderBoardButtonObject";
         GetComponent<UISimpleButton>(ref _leaderBoardButton, "LeftTop/Objects/SignInButtonObject/LeaderBoardButtonObject");

         Util.FindChild(_leaderBoardButton, "Icon").GetComponent<UISprite>().atlas = androidAtlas.GetComponent<UIAtlas>();
         Util.FindChild(_leaderBoardButton, "Background").GetComponent<UISprite>().spriteName = "Colored_Trim";
         Util.SetLocal(_leaderBoardButtonObject.gameObject.transform, 240, 0, 0);
         _leaderBoardButton.Type = ENUIElementType.BACK_BUTTON;
         Util.FindChild(_leaderBoardButton, "Background").AddComponent<UIAnimationShaderBlick>();
         Util.FindChild(_leaderBoardButton, "Background").GetComponent<UIAnimationShaderBlick>().SetBlickType(BlickMaterialType.BLICK_TYPE_3);
         _leaderBoardButton.backgrounds.Add(Util.FindChild(_leaderBoardButton, "Background").GetComponent<UISprite>());
         ChangeIconSprite(ref _leaderBoardButton, 2);



         if (_leaderBoardButton)
         {

            _leaderBoardButton.onPress += (bool isPressed) =>
            {
               if (_leaderBoardButton.isPressed)
               {
                  Util.FindChild(_leaderBoardButton, "Background").GetComponent<UISprite>().alpha *= 0.25f;
               }
               else
               {
                  Util.FindChild(_leaderBoardButton, "Background").GetComponent<UISprite>().alpha = 1;
               }
            };

            _leaderBoardButton.onHover += (bool isHovering) =>
            {
               if (!isHovering)
               {
                  Util.FindChild(_leaderBoardButton, "Background").GetComponent<UISprite>().alpha = 1;
               }
            };

            _leaderBoardButton.onClick += () =>
            {
               if (ASocial_Wrapper.Instance.IsSignedIn)
               {
                  // Signed-in players see leaderboards; otherwise the tap starts sign-in.
                  ASocial_Wrapper.Instance.ShowLeaderboards();
               }
               else
               {
                  ASocial_Wrapper.Instance.SignIn();
               }

            };
         }
      }
   }

   void ToggleSocialButtons(bool visible)
   {
      // On Amazon builds the child buttons are always hidden, whatever value is passed in.
      if (AJavaTools.Properties.IsBuildAmazon())
      {
         visible = false;
      }

      // Each reference is null-checked separately, so this is safe to call before the buttons are
      // created.
      if(_achivementButtonObject != null)
      {
         _achivementButtonObject.SetActive(visible);
      }
      if(_achivementButton != null)
      {
         _achivementButton.gameObject.SetActive(visible);
      }

      if (_leaderBoardButtonObject != null)
      {
         _leaderBoardButtonObject.SetActive(visible);
      }
      if (_leaderBoardButton != null)
      {
         _leaderBoardButton.gameObject.SetActive(visible);
      }
      
      // Stores the value actually applied, not the requested one, so on Amazon builds it always
      // ends up false.
      isVisible = visible;
   }

   #endregion

   UISimpleButton _giftingButton;
   GameObject _giftingButtonObject;

   void SetupGiftingButton()
   {
      // Any exception during gifting setup is caught and logged, so a failure here does not stop
      // the rest of Awake.
      try
      {
         if (!_giftingButtonObject)
         {
            // A clone of the leaderboards button with a gift icon. Its background is disabled and
            // its icon is scaled to 100 x 100.
            _giftingButtonObject = Instantiate(_leaderboardsButton.gameObject) as GameObject;
            _giftingButtonObject.transform.parent = _leaderboardsButton.gameObject.transform.parent;
            _giftingButtonObject.transform.position = _leaderboardsButton.gameObject.transform.position;
            _giftingButtonObject.name = "GiftingButtonObject";
            GetComponent<UISimpleButton>(ref _giftingButton, "LeftTop/Objects/GiftingButtonObject");
            
            UISprite giftingIcon = Util.FindChild(_giftingButton, "Icon").GetComponent<UISprite>();
            giftingIcon.atlas = androidAtlas.GetComponent<UIAtlas>();
            giftingIcon.spriteName = "Gift_Btn_Sq_400x400";
            Util.SetScale(giftingIcon.transform, 100f, 100f, 1f);
            Util.FindChild(_giftingButton, "Background").GetComponent<UISprite>().enabled = false;

            Util.SetScale(_giftingButtonObject.gameObject.transform, 2f, 1.75f, 1f);
            Util.SetLocal(_giftingButtonObject.gameObject.transform, 128f, -175f, 1f);
            _giftingButtonObject.GetComponent<BoxCollider>().size = new Vector3(100f, 100f, 1f);
            Util.SetLocalZ(Util.FindChild(_giftingButtonObject, "Icon").transform, -10f);
            _giftingButton.Type = ENUIElementType.BACK_BUTTON;
            _giftingButton.ResetOriginalScale();
            

            if (_giftingButton)
            {
               _giftingButton.onPress += (bool isPressed) =>
               {
                  // Pressing swaps the icon to the pressed gift sprite. Release or losing hover
                  // brings back the normal sprite.
                  if (_giftingButton.isPressed)
                  {
                     giftingIcon.spriteName = "Gift_Btn_Sq_Pressed_400x400";
                  }
                  else
                  {
                     giftingIcon.spriteName = "Gift_Btn_Sq_400x400";
                  }
               };

               _giftingButton.onClick += () =>
                  {
                     // Gifting is handed to the ads wrapper. The button itself keeps no state.
                     AAds_Wrapper.Instance.LaunchGifting();
                  };

               _giftingButton.onHover += (bool isHovering) =>
               {
                  if (!isHovering)
                  {
                     giftingIcon.spriteName = "Gift_Btn_Sq_400x400";
                  }
               };
            }
         }
         // The unsupported check runs on every call, even when the button already existed, and
         // only hides the button.
         if (AAds_Wrapper.Instance.IsGiftingSupported == false)
         {
            ADebug.LogError("DDD: HomeScreen.SetupGiftingButton -> Gifting is not supported. Button now hidden.");
            _giftingButtonObject.SetActive(false);
         }
      }
      catch (Exception e)
      {
            ADebug.LogError("DDD: HomeScreen.SetupGiftingButton -> " + e);
      }
   }
}
