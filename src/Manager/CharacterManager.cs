/*
 * Runs an arrow-key rhythm game in two modes that share the combo counter and the Chongkai flag.
 * In Normal mode, Refresh fills characterUIQueue with GetKeyNum() random arrow prefabs and
 * launches a moving marker. The arrows must be entered in queue order; then a Space press is
 * judged by where the marker sits against the timePerfectQTE and timeGoodQTE colliders. Every
 * third perfect in a row calls RandomReward, which switches to Joy mode: the Normal views are
 * hidden, flying characters are shot into characterQueue for five seconds, and each arrow press is
 * judged by the x position of the head character. Normal mode resumes only after characterQueue
 * empties, through WaitCharacter, which then calls Refresh.
 */
using Core;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using TMPro;
using UnityEngine;
using UnityEngine.SocialPlatforms.Impl;
using UnityEngine.UI;

namespace Manager {

    public class CharacterManager: SingletonInstance<CharacterManager> {
        /// <summary>
        /// Seconds between Joy-mode shots. Shoot sets nextFire to Time.time plus this value, so at
        /// 0.5 a five-second CoolTime window spawns roughly ten characters.
        /// </summary>
        public float fireRate = 0.5f;
        public float nextFire;

        /// <summary>
        /// Prefabs that Shoot picks at random in Joy mode. Each one must carry a
        /// Character.BaseCharacter, whose direction QTEDecision compares with the pressed key.
        /// </summary>
        public GameObject[] characterArrays;
        /// <summary>
        /// Prefabs that GenerateCharacter picks at random for Normal-mode arrows. Each needs a
        /// Character.BaseCharacter and an Animator with a "right" trigger, both used by
        /// StaticQTEDecision.
        /// </summary>
        public GameObject[] characterUIArrays;

        /// <summary>
        /// Set by GameStart and cleared by GameExit. Together with isFreeze it gates all key input
        /// in Update.
        /// </summary>
        public bool isGameing;
        public bool isFreeze;
        public bool canShoot;

        /// <summary>
        /// Latch for GetPointSpeed. It makes the marker speed rise only once per qualifying round,
        /// even when goods or misses in that round spawn several markers.
        /// </summary>
        public bool isSpeed;

        /// <summary>
        /// Flying Joy-mode characters in spawn order. Only the head is judged, by QTEDecision and
        /// ExceedDecision, and WaitCharacter holds back Normal mode until this queue is empty.
        /// </summary>
        public Queue<GameObject> characterQueue = new Queue<GameObject>();
        /// <summary>
        /// Normal-mode arrows still to be entered, in the order they were dealt. A correct key
        /// dequeues the head, and a Space press can only score once this queue is empty.
        /// </summary>
        public Queue<GameObject> characterUIQueue = new Queue<GameObject>();


        public GameObject perfectQTE;
        /// <summary>
        /// World-space x range of the perfectQTE collider. It is cached in Start and compared
        /// against the x of the head character in QTEDecision.
        /// </summary>
        public float perfectMinX;
        public float perfectMaxX;

        public GameObject goodQTE;
        public float goodMinX;
        public float goodMaxX;

        public GameObject missingQTE;
        /// <summary>
        /// Once the head flying character's x reaches this value, ExceedDecision counts it as
        /// missed.
        /// </summary>
        public float missingMaxX;

        public GameObject QTESprite;

        public Transform characterViewRoot;
        public Transform flyCharacterViewRoot;
        public GameObject point;
        /// <summary>
        /// The moving marker that PointShoot launches for the current Normal-mode set. It is
        /// destroyed by Clear and after each scored Space outcome.
        /// </summary>
        public GameObject pointGo;
        public Transform pointShoot;
        public BoxCollider2D timePerfectQTE; // 记录范围
        public BoxCollider2D timeGoodQTE; // 记录范围
        public BoxCollider2D timeExitQTE; // 记录范围
        /// <summary>
        /// Consecutive Normal-mode perfects; any Normal good or miss resets it to zero. Combo reads
        /// it every frame for the display, and TimeQTEDecision reads it to light shandian and to
        /// call RandomReward.
        /// </summary>
        public int combo;

        public GameObject shandian;
        public GameObject comboo;
        public Text combootext;
        public GameObject missing;
        public GameObject qqgf;
        public GameObject yyzd;
        public GameObject ylff;
        public GameObject good;
        public GameObject perfect;

        public GameObject ziti;

        public GameObject huo;

        public GameObject timeQTE;

        /// <summary>
        /// Normal or Joy; it chooses which key handler Update runs. Only ChangeModel and
        /// WaitCharacter change it.
        /// </summary>
        public EGameModel gameModel;

        /// <summary>
        /// Marker speed that PointShoot hands to the Rigidbody2D. GameRestart resets it to 6, and
        /// GetPointSpeed raises it by one at rounds 13, 18, 23 and so on.
        /// </summary>
        public int pointSpeed;
        /// <summary>
        /// While true, every good or miss in either mode calls BattleManager.ReStartGame instead of
        /// scoring. Update clears it once combo equals 1, and clearing it also hides Xinshou.
        /// </summary>
        public bool Chongkai;
        public GameObject Xinshou;
        public GameObject greenWin;
        public GameObject redWin;
        /// <summary>
        /// Caches the Joy-mode zone ranges, then hides those zones and QTESprite until ChangeModel
        /// switches to Joy. A zone without a BoxCollider2D only logs, and its cached fields keep
        /// whatever values they already had.
        /// </summary>
        private void Start()
        {
            combo = 0;
            gameModel = EGameModel.Normal;

            // 获取bounds
            if (perfectQTE.GetComponent<BoxCollider2D>() != null)
            {
                // The bounds are in world space, so the cached range matches the world x of the
                // flying characters. Moving a zone after Start does not change the judgment.
                perfectMinX = perfectQTE.GetComponent<BoxCollider2D>().bounds.min.x;
                perfectMaxX = perfectQTE.GetComponent<BoxCollider2D>().bounds.max.x;
            }
            else
            {
                UnityEngine.Debug.Log("perfectQTE BoxCollider2D is null");
            }

            if (goodQTE.GetComponent<BoxCollider2D>() != null)
            {
                goodMinX = goodQTE.GetComponent<BoxCollider2D>().bounds.min.x;
                goodMaxX = goodQTE.GetComponent<BoxCollider2D>().bounds.max.x;
            }
            else
            {
                UnityEngine.Debug.Log("goodQTE BoxCollider2D is null");
            }

            if (missingQTE.GetComponent<BoxCollider2D>() != null)
            {
                missingMaxX = missingQTE.GetComponent<BoxCollider2D>().bounds.max.x;
            }
            else
            {
                UnityEngine.Debug.Log("missingQTE BoxCollider2D is null");
            }

            perfectQTE.SetActive(false);
            goodQTE.SetActive(false);
            missingQTE.SetActive(false);
            QTESprite.SetActive(false);
        }

        /// <summary>
        /// Subscribes while enabled, so GameStart and GameExit toggle isGameing and freezes pause
        /// input. OnDisable removes the same handlers, so the static events keep no reference to a
        /// disabled manager.
        /// </summary>
        private void OnEnable()
        {
            EventManager.GameStateChangeEvent += OnGameStateChange;
            EventManager.FreezeEvent += OnChangeFreeze;
        }

        private void OnDisable()
        {
            EventManager.GameStateChangeEvent -= OnGameStateChange;
            EventManager.FreezeEvent -= OnChangeFreeze;
        }
        private void OnChangeFreeze(bool isFrozen)
        {
            isFreeze = isFrozen;
        }


        /// <summary>
        /// Reads at most one key per frame from each mode's else-if chain, in the order Up, Down,
        /// Left, Right (then Space in Normal). When several keys are pressed together, only the
        /// first in that order counts.
        /// </summary>
        private void Update()
        {
            if (isGameing && !isFreeze)
            {
                if (gameModel == EGameModel.Normal)
                {
                    if (Input.GetKeyDown(KeyCode.UpArrow))
                    {
                        StaticQTEDecision(EDirection.Up);

                    }
                    else if (Input.GetKeyDown(KeyCode.DownArrow))
                    {
                        StaticQTEDecision(EDirection.Down);
                    }
                    else if (Input.GetKeyDown(KeyCode.LeftArrow))
                    {
                        StaticQTEDecision(EDirection.Left);
                    }
                    else if (Input.GetKeyDown(KeyCode.RightArrow))
                    {
                        StaticQTEDecision(EDirection.Right);
                    }
                    else if (Input.GetKeyDown(KeyCode.Space))
                    {
                        MonoSingleton<VolumeManager>.Instance.PlayKeyCodeClipSound();
                        TimeQTEDecision();
                    }
                }
                else if (gameModel == EGameModel.Joy)
                {
                    // Shoot runs on every Joy frame before input is read, and spawns a character
                    // whenever canShoot is on and the fire interval has passed.
                    Shoot();
                    if (Input.GetKeyDown(KeyCode.UpArrow))
                    {
                        QTEDecision(EDirection.Up);

                    }
                    else if (Input.GetKeyDown(KeyCode.DownArrow))
                    {
                        QTEDecision(EDirection.Down);
                    }
                    else if (Input.GetKeyDown(KeyCode.LeftArrow))
                    {
                        QTEDecision(EDirection.Left);
                    }
                    else if (Input.GetKeyDown(KeyCode.RightArrow))
                    {
                        QTEDecision(EDirection.Right);
                    }
                    
                }

                // K goes straight into Joy mode, with the same five-second CoolTime window that a
                // reward gives.
                if (Input.GetKeyDown(KeyCode.K))
                {
                    ChangeModel(EGameModel.Joy);
                }

                // T sets Round to 13. GetKeyNum maps that round to four arrows, and GetPointSpeed
                // treats it as the first speed step.
                if (Input.GetKeyDown(KeyCode.T))
                {
                    SingletonInstance<BattleManager>.INSTANCE.Round=13;
                }
            }

            // The first perfect after a zero combo ends Chongkai. This check runs every frame,
            // outside the isGameing gate.
            if (combo == 1)
            {
                Chongkai = false;
            }
            if (Chongkai == false)
            {
                Xinshou.SetActive(false);
            }
            // The miss checks and the combo display run every frame, even while input is gated by
            // isGameing or isFreeze.
            ExceedTimeDecision();
            ExceedDecision();
            Combo();
        }

        /// <summary>
        /// Judges a Space press in Normal mode. If arrows are still pending it is a miss. Otherwise
        /// the marker's current x decides the result, tested as perfect, then good, then miss, so
        /// where the two colliders overlap the perfect result wins. Each scored outcome destroys
        /// the marker and calls Refresh to deal the next set of arrows.
        /// </summary>
        private void TimeQTEDecision()
        {
            // The ziti animation triggers on every Space press in either mode, before any outcome
            // is decided.
            ziti.GetComponent<Animator>().SetTrigger("combo");
            if (gameModel == EGameModel.Normal)
            {
                // A Space press before all arrows are entered counts as a miss, the same as a
                // mistimed press.
                if (characterUIQueue.Count > 0)
                {
                    if (Chongkai == false)
                    {
                        MonoSingleton<VolumeManager>.Instance.PlayMissingClipSound();
                        missing.GetComponent<Animator>().SetTrigger("active");
                        // AddBubble(false, 2) is the fixed penalty for every Normal-mode miss,
                        // whatever the arrow count.
                        BattleManager.INSTANCE.AddBubble(false, 2);
                        combo = 0;
                        Destroy(pointGo);
                        Refresh();
                    }
                    else
                    {
                        // With Chongkai on, a miss calls BattleManager.ReStartGame instead of
                        // scoring, and combo, the marker and the arrows are left untouched here.
                        SingletonInstance<BattleManager>.INSTANCE.ReStartGame();
                        UnityEngine.Debug.Log("重开");
                    }
                }                
                else
                {
                    // Perfect
                    if (pointGo.transform.position.x >= timePerfectQTE.bounds.min.x && pointGo.transform.position.x <= timePerfectQTE.bounds.max.x)
                    {
                        MonoSingleton<VolumeManager>.Instance.PlayPerfectClipSound();
                        perfect.GetComponent<Animator>().SetTrigger("active");
                        // Only a perfect advances Round, so the GetKeyNum call below already sees
                        // the new round. Going from round 6 to 7, for example, grants 3 * 2 = 6
                        // instead of 4.
                        BattleManager.INSTANCE.Round = BattleManager.INSTANCE.Round + 1;
                        combo++;
                        if (combo != 0)
                        {
                            // Counting combo as 1, 2, 3 and on, shandian lights at 2, 5 and 8, one
                            // perfect before each RandomReward at 3, 6 and 9. Combo hides it again
                            // at any other count.
                            if (combo % 3 == 2)
                            {
                                shandian.SetActive(true);
                            }

                            if (combo % 3 == 0)
                            {
                                MonoSingleton<VolumeManager>.Instance.PlayComboSound();
                                RandomReward();
                            }
                        }
                        BattleManager.INSTANCE.AddBubble(true, GetKeyNum() * 2);
                        Destroy(pointGo);
                        Refresh();
                    }
                    // Good
                    else if (pointGo.transform.position.x >= timeGoodQTE.bounds.min.x && pointGo.transform.position.x <= timeGoodQTE.bounds.max.x)
                    {
                        // A good keeps the bubble award but breaks the combo and leaves Round
                        // unchanged, so the next RandomReward needs three new perfects.
                        if (Chongkai == false)
                        {
                            MonoSingleton<VolumeManager>.Instance.PlayGoodClipSound();
                            good.GetComponent<Animator>().SetTrigger("active");
                            combo=0;
                            // Because Round stays put, a good at round 12 gives 4 * 2 = 8.
                            BattleManager.INSTANCE.AddBubble(true, GetKeyNum() * 2);
                            Destroy(pointGo);
                            Refresh();
                        }
                        else
                        {
                            SingletonInstance<BattleManager>.INSTANCE.ReStartGame();
                            UnityEngine.Debug.Log("重开");
                        }
                    }
                    // Missing
                    else
                    {
                        if(Chongkai==false)
                        {
                            MonoSingleton<VolumeManager>.Instance.PlayMissingClipSound();
                            missing.GetComponent<Animator>().SetTrigger("active");
                            BattleManager.INSTANCE.AddBubble(false, 2);
                            combo = 0;
                            Destroy(pointGo);
                            Refresh();
                        }
                        else
                        {
                            SingletonInstance<BattleManager>.INSTANCE.ReStartGame();
                            UnityEngine.Debug.Log("重开");
                        }                     
                    }                                                                
                }
            }                           
        }

        /// <summary>
        /// With reward set to 2, each call resets the missing animation, enters Joy mode for the
        /// CoolTime window, plays the qqgf animation and hides shandian.
        /// </summary>
        private void RandomReward()
        {
            int reward = 2;
            switch (reward)
            {
                case 0:
                    UnityEngine.Debug.Log("发射5条气泡");
                    for (int i = 0; i < 5; i++)
                    {
                        BattleManager.INSTANCE.BonusBubble(1);
                        ylff.GetComponent<Animator>().SetTrigger("active");
                    }
                    break;
                case 1:
                    // 发射一个大气泡
                    UnityEngine.Debug.Log("超大气泡");
                    BattleManager.INSTANCE.BonusBubble(5);
                    yyzd.GetComponent<Animator>().SetTrigger("active");
                    break;
                case 2:
                    // 切换至快判模式
                    UnityEngine.Debug.Log("太鼓达人");
                    missing.GetComponent<Animator>().Play("Idle", -1, 0f);
                    ChangeModel(EGameModel.Joy);
                    qqgf.GetComponent<Animator>().SetTrigger("active");
                    shandian.SetActive(false);
                    break;
            }
        }

        /// <summary>
        /// Joy mode takes effect at once: the Normal arrows and marker are cleared, the Normal
        /// views hidden, the Joy zones shown and CoolTime started. Normal mode is deferred:
        /// shooting stops now, but WaitCharacter switches the views back only after the flying
        /// characters are gone.
        /// </summary>
        private void ChangeModel(EGameModel state)
        {
            if (state == EGameModel.Joy)
            {
                // Forces the missing animator back to Idle from the start, which cuts short any
                // miss animation already playing.
                missing.GetComponent<Animator>().Play("Idle", -1, 0f);
                gameModel = EGameModel.Joy;
                // Clear is called without a callback, so no new arrows are dealt.
                // GenerateCharacter would skip anyway once characterViewRoot is hidden.
                Clear();
                this.characterViewRoot.gameObject.SetActive(false);
                timeQTE.SetActive(false);

                perfectQTE.SetActive(true);
                goodQTE.SetActive(true);
                missingQTE.SetActive(true);
                QTESprite.SetActive(true);
                StartCoroutine(CoolTime());                               
            }
            else
            {     
                // canShoot drops at once, so no new characters join the queue that WaitCharacter
                // waits to drain.
                canShoot = false;
                StartCoroutine(WaitCharacter());
            }
        }

        /// <summary>
        /// Polls every 0.01 seconds until characterQueue is empty; QTEDecision and ExceedDecision
        /// empty it by dequeuing each flying character. If the queue is already empty, as after
        /// GameRestart, the coroutine completes inside the StartCoroutine call without yielding.
        /// </summary>
        private IEnumerator WaitCharacter()
        {
            // 等在场景中无角色时执行
            while (characterQueue.Count>0)
            {
                yield return new WaitForSeconds(0.01f);
            }
            // characterViewRoot must be active before Refresh, because GenerateCharacter deals no
            // arrows while it is hidden.
            this.characterViewRoot.gameObject.SetActive(true);
            timeQTE.SetActive(true);

            perfectQTE.SetActive(false);
            goodQTE.SetActive(false);
            missingQTE.SetActive(false);
            QTESprite.SetActive(false);
            gameModel = EGameModel.Normal;
            Refresh();
        }

        /// <summary>
        /// Turns on Shoot for five one-second waits, then asks for Normal mode. StopAllCoroutines
        /// in GameRestart cancels it before it can switch back.
        /// </summary>
        private IEnumerator CoolTime()
        {
            canShoot=true;
            int t = 5;
            while (t>0)
            {
                t--;
                yield return new WaitForSeconds(1);
            }
            ChangeModel(EGameModel.Normal);
        }

        /// <summary>
        /// The marker has passed the end zone without a Space press: a miss, or a restart while
        /// Chongkai is on.
        /// </summary>
        private void ExceedTimeDecision()
        {
            // Only the right edge of timeExitQTE matters. Once the marker's x reaches it, the
            // result is the same as a Space miss, including AddBubble(false, 2) and a new Refresh.
            // With pointGo null, as after Clear in Joy mode, nothing is judged.
            if (pointGo != null)
            {
                if (pointGo.transform.position.x >= timeExitQTE.bounds.max.x)
                {
                    if (Chongkai == false)
                    {
                        MonoSingleton<VolumeManager>.Instance.PlayMissingClipSound();
                        missing.GetComponent<Animator>().SetTrigger("active");
                        BattleManager.INSTANCE.AddBubble(false, 2);
                        combo = 0;
                        Destroy(pointGo);
                        Refresh();
                    }
                    else
                    {
                        SingletonInstance<BattleManager>.INSTANCE.ReStartGame();
                    }
                }
            }
        }

        /// <summary>
        /// Checks only the head of characterQueue, so at most one flying character is removed per
        /// frame; any later characters past the line are removed on the following frames. Unlike
        /// Normal-mode misses, it neither resets combo nor calls AddBubble.
        /// </summary>
        private void ExceedDecision()
        {
            if (characterQueue.Count > 0)
            {
                if (characterQueue.Peek().transform.position.x >= missingMaxX)
                {
                    //missing
                    if (Chongkai == false)
                    {
                        MonoSingleton<VolumeManager>.Instance.PlayMissingClipSound();
                        missing.GetComponent<Animator>().SetTrigger("active");
                        // Dequeue and Destroy go together. Destroying without dequeuing would
                        // leave a destroyed head that blocks every later judgment.
                        Destroy(characterQueue.Dequeue());
                    }
                    else
                    {
                        SingletonInstance<BattleManager>.INSTANCE.ReStartGame();
                    }
                }
            }
        }

        /// <summary>
        /// Checks one Normal-mode arrow against the head of characterUIQueue. A match dequeues the
        /// arrow and plays its "right" animation, but the object stays under characterViewRoot
        /// until the next Clear. A wrong key is a miss whose Refresh replaces the partly entered
        /// set with a new random sequence and a new marker. With the queue empty, only the key
        /// sound plays.
        /// </summary>
        private void StaticQTEDecision(EDirection inputDirection)
        {
            MonoSingleton<VolumeManager>.Instance.PlayKeyCodeClipSound();
            if (characterUIQueue.Count > 0)
            {
                if (inputDirection == characterUIQueue.Peek().GetComponent<Character.BaseCharacter>().direction)
                {
                    //删除箭头
                    characterUIQueue.Dequeue().GetComponent<Animator>().SetTrigger("right");
                }
                else
                {
                    if (Chongkai == false)
                    {
                        MonoSingleton<VolumeManager>.Instance.PlayMissingClipSound();
                        missing.GetComponent<Animator>().SetTrigger("active");
                        combo = 0;
                        BattleManager.INSTANCE.AddBubble(false, 2);
                        Refresh();
                    }
                    else
                    {
                        SingletonInstance<BattleManager>.INSTANCE.ReStartGame();
                    }
                }
            }
        }

        /// <summary>
        /// Clearing before generating keeps characterUIQueue in step with what is on screen. The
        /// old objects are destroyed at the end of the frame, but their queue entries are already
        /// gone.
        /// </summary>
        public void Refresh()
        {
            Clear(GenerateCharacter);
        }

        /// <summary>
        /// Resets this manager for a new run: the flying characters and their queue, the marker
        /// speed, the speed latch, combo and the win banners. StopAllCoroutines comes before
        /// ChangeModel, so a running CoolTime or WaitCharacter cannot switch modes later. The new
        /// WaitCharacter then finds characterQueue empty and deals arrows at once.
        /// </summary>
        public void GameRestart()
        {
            if(this.flyCharacterViewRoot.childCount > 0)
            {
                foreach (Transform item in flyCharacterViewRoot)
                {
                    Destroy(item.gameObject);
                }
            }
            this.characterQueue.Clear();
            pointSpeed = 6;
            isSpeed = false;
            combo = 0;
            shandian.SetActive(false);
            StopAllCoroutines();
            ChangeModel(EGameModel.Normal);
            redWin.SetActive(false);
            greenWin.SetActive(false);
        }

        /// <summary>
        /// Empties characterUIQueue, destroys every arrow under characterViewRoot and the marker,
        /// then runs complete if one is given. Unity defers Destroy to the end of the frame, so
        /// removing children inside the foreach does not disturb the loop.
        /// </summary>
        public void Clear(Action complete = null)
        {
            this.characterUIQueue.Clear();
            if (this.characterViewRoot.childCount > 0)
            {
                foreach (Transform item in characterViewRoot)
                {
                    Destroy(item.gameObject);
                }
            }
            Destroy(pointGo);
            complete?.Invoke();
        }

        /// <summary>
        /// Judges a Joy-mode arrow against the head of characterQueue. The right key with the head
        /// inside the perfect range gives two BonusBubble(1) calls, and inside the good range gives
        /// one. Anywhere else, or with the wrong key, it is a miss. Every outcome except a Chongkai
        /// restart dequeues and destroys the head, and combo is never touched here.
        /// </summary>
        private void QTEDecision(EDirection inputDirection)
        {
            MonoSingleton<VolumeManager>.Instance.PlayKeyCodeClipSound();
            if (characterQueue.Count > 0)
            {
                if (inputDirection == characterQueue.Peek().GetComponent<Character.BaseCharacter>().direction)
                {
                    // Perfect is tested first, so an x inside both ranges scores as perfect. A
                    // perfect also scores while Chongkai is on, because only the good and miss
                    // branches restart.
                    if (characterQueue.Peek().transform.position.x >= perfectMinX && characterQueue.Peek().transform.position.x <= perfectMaxX)
                    {
                        //perfect
                        MonoSingleton<VolumeManager>.Instance.PlayPerfectClipSound();
                        for (int i = 0; i < 2; i++)
                        {
                            BattleManager.INSTANCE.BonusBubble(1);
                        }
                        Destroy(characterQueue.Dequeue());
                    }
                    else if (characterQueue.Peek().transform.position.x >= goodMinX && characterQueue.Peek().transform.position.x <= goodMaxX)
                    {
                        if (Chongkai == false)
                        {
                            MonoSingleton<VolumeManager>.Instance.PlayGoodClipSound();
                            BattleManager.INSTANCE.BonusBubble(1);
                            Destroy(characterQueue.Dequeue());
                        }
                        else
                        {
                            SingletonInstance<BattleManager>.INSTANCE.ReStartGame();
                            UnityEngine.Debug.Log("重开");
                        }                                               
                        //good
                    }
                    else
                    {
                        //missing
                        if (Chongkai == false)
                        {
                            MonoSingleton<VolumeManager>.Instance.PlayMissingClipSound();
                            missing.GetComponent<Animator>().SetTrigger("active");
                            Destroy(characterQueue.Dequeue());
                        }
                        else
                        {
                            SingletonInstance<BattleManager>.INSTANCE.ReStartGame();
                        }
                    }
                }
                else
                {
                    //missing
                    if (Chongkai == false)
                    {
                        MonoSingleton<VolumeManager>.Instance.PlayMissingClipSound();
                        missing.GetComponent<Animator>().SetTrigger("active");
                        Destroy(characterQueue.Dequeue());
                    }
                    else
                    {
                        SingletonInstance<BattleManager>.INSTANCE.ReStartGame();
                    }
                }
            }
        }

        #region Action
        /// <summary>
        /// Only GameStart and GameExit are handled here; other states leave the mode and the input
        /// flag as they are.
        /// </summary>
        private void OnGameStateChange(EGameState state)
        {
            switch (state)
            {
                case EGameState.GameStart:
                    StartGame();
                    break;
                case EGameState.GameExit:
                    ExitGame();
                    break;
            }
        }

        /// <summary>
        /// Turns on input and deals the first Normal set. If Joy mode is active, GenerateCharacter
        /// skips because characterViewRoot is hidden.
        /// </summary>
        private void StartGame()
        {
            isGameing = true;
            Refresh();
        }

        private void ExitGame()
        {
            isGameing = false;
        }
        #endregion

        #region Character
        /// <summary>
        /// Deals GetKeyNum() arrows and then launches the marker; at round 8, for example, three
        /// arrows are dealt. Each arrow is an independent random pick, so repeats are allowed. Both
        /// steps are skipped while characterViewRoot is hidden, which keeps Refresh from dealing
        /// arrows in Joy mode.
        /// </summary>
        private void GenerateCharacter()
        {
            if (this.characterViewRoot.gameObject.activeSelf)
            {
                int keynum = GetKeyNum();
                for (int i = 0; i < keynum; i++)
                {
                    //生成逻辑
                    int num = UnityEngine.Random.Range(0, characterUIArrays.Length);
                    GameObject gameObject = Instantiate(characterUIArrays[num], characterViewRoot);
                    characterUIQueue.Enqueue(gameObject);
                }
                PointShoot();
            }
        }
        /// <summary>
        /// Fires at most once per fireRate seconds while canShoot is on. Each shot spawns a random
        /// flying prefab at this manager's position under flyCharacterViewRoot, sets its speed to 9
        /// and joins the back of characterQueue, so queue order matches spawn order.
        /// </summary>
        private void Shoot()
        {
            if (canShoot && Time.time > nextFire)
            {
                nextFire = Time.time + fireRate;
                int num = UnityEngine.Random.Range(0, characterArrays.Length);
                GameObject characterObjFly = Instantiate(characterArrays[num], transform.position, transform.rotation,flyCharacterViewRoot);
                characterObjFly.GetComponent<Character.BaseCharacter>().SetShootSpeed(9);
                characterQueue.Enqueue(characterObjFly);
            }
        }
        #endregion

        #region Carrot
        /// <summary>
        /// Spawns the marker at pointShoot and sets its velocity along its own right axis, so the
        /// rotation of pointShoot chooses the direction of travel. The point prefab needs a
        /// Rigidbody2D.
        /// </summary>
        private void PointShoot()
        {
            pointGo = Instantiate(point, pointShoot.position, pointShoot.rotation);
            pointGo.GetComponent<Rigidbody2D>().velocity = pointGo.transform.right * GetPointSpeed();
        }

        /// <summary>
        /// Below round 13 the speed is returned unchanged. From round 13 on, pointSpeed rises by
        /// one whenever round - 13 is a multiple of 5, and isSpeed blocks a second rise within the
        /// same round; any other round clears the latch. Starting from 6, round 13 gives 7, rounds
        /// 14 to 17 keep 7 and reset the latch, and round 18 gives 8.
        /// </summary>
        private int GetPointSpeed()
        {
            UnityEngine.Debug.Log("pointSpeed:" + pointSpeed);
            
            int round = SingletonInstance<BattleManager>.INSTANCE.Round;
            if (round!=0)
            {
                if (round >= 13)
                {
                    round = round - 13;
                    if (round % 5 == 0)
                    {
                        UnityEngine.Debug.Log("round(-):" + round);
                    }
                    if (round % 5 == 0 && isSpeed == false)
                    {
                        isSpeed = true;
                        pointSpeed++;
                    }
                    else if(round % 5 != 0)
                    {
                        isSpeed = false;
                    }
                }                
            }
            return pointSpeed;
        }
        #endregion

        //根据回合决定QTE的数量
        private int GetKeyNum()
        {
            int round = SingletonInstance<BattleManager>.INSTANCE.Round;
            // Rounds 0 and 1 give one arrow, 2 to 6 give two, 7 to 10 give three, and 11 to 19
            // give four. Any other round, including 20 and above or a negative value, gives five.
            // TimeQTEDecision also awards twice this number in bubbles.
            switch (round)
            {
                case 0:
                case 1:
                    return 1;
                case 2:                                            
                case 3:
                case 4:
                case 5:
                case 6:
                    return 2;
                case 7:
                case 8:                
                case 9:
                case 10:
                    return 3;
                case 11:
                case 12:
                case 13:
                case 14:
                case 15:
                case 16:
                case 17:
                case 18:
                case 19:
                    return 4;
            }
            return 5;
        }

        /// <summary>
        /// Updates the combo display every frame from combo alone. At 1 or more the counter shows
        /// the value, huo appears from 3, and shandian stays lit only on counts of the form 3n + 2.
        /// At zero all three are hidden. Since combo only grows or drops to zero, huo stays shown
        /// until a good or miss resets it.
        /// </summary>
        private void Combo()
        {
            if (combo >= 1) 
            {
                if (combo >= 3)
                {
                    huo.SetActive(true);
                }

                if (combo % 3 != 2)
                {
                    shandian.SetActive(false);
                }

                comboo.SetActive(true);
                combootext.text = combo.ToString();
            }
            else
            {
                comboo.SetActive(false);
                huo.SetActive(false);
                shandian.SetActive(false);
            }      
        }
    }
}
