/*
 * Runs one battle round around a consensus value that starts at 50 and is judged against the range
 * 0 to 100. Left clicks on bubbles raise the value by one each. Bursts of big bubbles move it down
 * or up, and items move it in other ways. Every fifth counted click grants a random item, and a
 * right click spends one usable item at random. Each frame, Update maps the value onto a colour
 * animation and calls CheckState. When the value stays at 0 or below, or 100 or above, through a
 * countdown, EndGame fires. StartGame must run before play, because it resets every counter and
 * raises the Start state event, and OnGameStateChange reacts to that event by launching the people
 * spawn loop.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Core;
using UnityEngine;
using UnityEngine.EventSystems;
using TMPro;
using UnityEngine.UI;

namespace Manager{
    /// <summary>
    /// Single scene-wide battle controller; other scripts reach it through the singleton base and
    /// call AddBubble, RemoveBubble, BubbleBoom, BonusBubble, AddConsensus and ChangeCool.
    /// </summary>
    public class BattleManager : SingletonInstance<BattleManager>
    {
        [Header("奖励道具的连击次数")]
        public int reward=5;
        [Header("每个善论气泡的加值")]
        public int goodWardReward=10;
        [Header("每个谣言气泡的加值")]
        public int taleReward=10;
        /// <summary>
        /// Item stock per kind, indexed the same way in ItemCheck, BonusItemCheck and the Use
        /// methods: 0 is the red-packet sweep, 1 the rocket, 2 the freeze. StartGame replaces the
        /// array with a fresh zeroed one.
        /// </summary>
        public int[] itemCount=new int[3];
        [Header("每次冻结的秒数")]
        public float frozenTime=0.5f;
        [Header("射击角度")]
        public float minAngle=30f;
        /// <summary>
        /// Together with minAngle, this sets the angle step of GetSweepingDirection: (120 - 30) / 6
        /// = 15 degrees per shot.
        /// </summary>
        public float maxAngle=120f;
        /// <summary>
        /// Seconds the out-of-range consensus is given to recover. FinishCheck waits this plus 0.5,
        /// so 10.5 seconds by default.
        /// </summary>
        [Header("终局判定时间")]
        public float finishCheckTime=10f;
        
        [SerializeField,Space(10)]
        private List<People> _peoples;
        [SerializeField] private Animator _animator;
        [SerializeField] private GameObject _largeBubble;
        [SerializeField] private GameObject _endUI;//游戏失败的UI
        [SerializeField] private Transform _goodWordSpawnPos;
        [SerializeField] private TMP_Text _goodWordCountText;
        [SerializeField] private TMP_Text _taleCountText;
        [SerializeField] private Animator _itemA;
        
        [SerializeField] private Animator _animatorT;
        [SerializeField] private Animator _animatorF;
        [SerializeField] private Transform _luckyMoneySpawnPoint;
        
        /// <summary>
        /// Texts recoloured red or green when a verdict countdown begins.
        /// </summary>
        [SerializeField] private List<TMP_Text> _numbers;
        private EGameState _currentState;
        
        private int _goodWordCount = 0;
        private int _taleCount = 0;

        /// <summary>
        /// Written only by FreezeAttacker and EndFreeze; its value is what gets broadcast through
        /// the freeze event.
        /// </summary>
        private bool _isAttackerFrozen=false;
        /// <summary>
        /// Counts successful bubble clicks since the last item grant; BonusItemCheck resets it to
        /// 0.
        /// </summary>
        private int _combo = 0;
        public int _round = 0;//至杯一轮
        // 添加公共属性来访问以下两个值
        public int Round
        {
            get => _round;
            set => _round = value;
        }
        public int Consensus
        {
            get => _consensus;//当前共识度
        }
        public int TaleCount{ get => _taleCount; }
        public int GoodWordCount{ get => _goodWordCount; }
        /// <summary>
        /// Consensus kept unclamped here; clamping to 0..100 happens only in Update for display and
        /// in AddConsensus on the upper side. Reset to 50 by both start methods.
        /// </summary>
        public int _consensus=50;//当前共识度
        public Transform largeBubbleTransform => _largeBubble.transform;
        public Transform GoodWordSpawnPos => _goodWordSpawnPos;

        public GameObject Jinyan;//禁言道具动画

        public GameObject lesson;
        private void Start()
        {
            EventManager.GameStateChangeEvent += OnGameStateChange;
            EventManager.ConsensusUpdateEvent += OnConsensusUpdate;
        }

        /// <summary>
        /// Reads the field instead of value; every caller in this class passes the field itself, so
        /// both are equal here.
        /// </summary>
        private void OnConsensusUpdate(int value)
        {
            _animatorT.SetInteger("Consensus",_consensus);
        }

        private void OnDestroy()
        {
            EventManager.GameStateChangeEvent -= OnGameStateChange;
            EventManager.ConsensusUpdateEvent -= OnConsensusUpdate;
        }

        private void Update()
        {
            // Clamps consensus into 0..100 for display only; the stored value may lie outside that
            // range. The first branch already covers 0..100, so the others catch values below 0
            // and above 100.
            int animIndex = 0;
            if (_consensus <= 100 && _consensus >=0)
            {
                animIndex = _consensus;
            }
            else if(_consensus<=0)
            {
                animIndex = 0;
            }
            else if (_consensus >= 100)
            {
                animIndex = 100;
            }
            // Scrubs the paused-in-place clip to a normalized time of animIndex / 101, so 50 gives
            // about 0.495 and 100 gives about 0.99.
            _animator.Play("ColorChange",-1,(float)animIndex/ (100 + 1));
            // Runs every frame, so a move out of or back into range is noticed on the next frame.
            CheckState();
            
            if (Input.GetMouseButtonDown(0))
            {
                Vector3 mousePos = Camera.main.ScreenToWorldPoint(Input.mousePosition);
                mousePos.z = 0;
                // A zero-length ray only returns a collider overlapping the click point itself.
                RaycastHit2D hit = Physics2D.Raycast(mousePos, Vector2.zero);

                if (hit.collider != null)
                {
                    // Searches parents so clicks on child colliders of a bubble still count.
                    BubbleInstance bubble = hit.collider.gameObject.GetComponentInParent<BubbleInstance>();

                    if (bubble != null)
                    {
                        bubble.OnBubbleClicked();
                        // Combo is counted before BonusItemCheck so the fifth click itself grants
                        // the item.
                        _combo++;
                        BonusItemCheck();
                        _consensus++;
                        EventManager.InvokeConsensusUpdateEvent(_consensus);
                    }
                }
            }

            if (Input.GetMouseButtonDown(1))
            {
                // Only kinds with stock and no active cooldown are eligible; the pick among them
                // is uniform. For example, with items 0 and 2 usable, each has a 1 in 2 chance.
                int[] usableItems = ItemCheck();
                if (usableItems.Length != 0)
                {
                    int r= UnityEngine.Random.Range(0, usableItems.Length);
                    switch (usableItems[r])
                    {
                        case 0:
                            LiuDeHua();
                            break;
                        case 1:
                            UseRocketItem();
                            break;
                        case 2:
                            UseFreezeItem();
                            break;
                    }
                }
            }
            //开局判定
            if (_wlLock==false)
            {
                greenWin.SetActive(false);
                redWin.SetActive(false);
            }
        }

        /// <summary>
        /// 测试道具索引
        /// </summary>
        /// <returns></returns>
        int[] ItemCheck()
        {
            // Walks all three kinds in index order, so the result is sorted and holds no
            // duplicates; an empty array means a right click does nothing.
            List<int> usableItems=new List<int>();
            for (int i = 0; i < itemCount.Length; i++)
            {
                if (itemCount[i] > 0)
                {
                    switch (i)
                    {
                        case 0:
                            if (!isHBCool)
                            {
                                usableItems.Add(i);
                            }
                            break;
                        case 1:
                            if (!isHJCool)
                            {
                                usableItems.Add(i);
                            }
                            break;
                        case 2:
                            if (!isJYCool)
                            {
                                usableItems.Add(i);
                            }
                            break;
                    }
                }
            }
            return usableItems.ToArray();
        }

        public bool isHBCool;
        public bool isHJCool;
        public bool isJYCool;

        /// <summary>
        /// Maps the item index to its cooldown flag using the same 0/1/2 order as itemCount; any
        /// other index is ignored.
        /// </summary>
        public void ChangeCool(int index,bool val)
        {
            switch (index)
            {
                case 0:
                    isHBCool = val;
                    break;
                case 1:
                    isHJCool = val;
                    break;
                case 2:
                    isJYCool = val;
                    break;
            }
        }

        
        private void BonusItemCheck()
        {
            // Compares against a fixed 5 rather than the reward field.
            if (_combo >= 5)
            {
                _combo = 0;
                // The integer Range excludes 100, so rn is 0..99. Values 0-59 give kind 0 (60%),
                // 60-89 give kind 1 (30%) and 90-99 give kind 2 (10%). For example, rn = 75 grants
                // one rocket.
                int rn = UnityEngine.Random.Range(0, 100);
                
                // 定义占比分配
                int itemType = 0;

                if (rn < 60)  // 60% 触发 Type A
                {
                    itemType = 0;  // Type A
                }
                else if (rn >= 60 && rn < 90)  // 30% 触发 Type B
                {
                    itemType = 1;  // Type B
                }
                else  // 10% 触发 Type C
                {
                    itemType = 2;  // Type C
                }
                itemCount[itemType]++;
                EventManager.InvokeRefreshItemEvent();
            }
        }

        /// <summary>
        /// The Start state launches the people spawn loop, stopping the one already running, and
        /// cancels a pending verdict.
        /// </summary>
        private void OnGameStateChange(EGameState state)
        {
            // Runs for every state change, so the character animator also gets the consensus on
            // pause, continue and end.
            _animatorT.SetInteger("Consensus",_consensus);
            if (state == EGameState.Start)
            {
                if (_peopleActionCoroutine != null)
                {
                    // Stops the old spawner before starting a new one, so a restart does not run
                    // two spawn loops at once.
                    StopCoroutine(_peopleActionCoroutine);
                }
                CancelFinishCheck();
                _peopleActionCoroutine = StartCoroutine(PeopleAction());
            }
            
        }
        /// <summary>
        /// Same reset as StartGame, but it also shows the lesson object. It skips
        /// CharacterManager.GameRestart and does not rewrite the two counter texts.
        /// </summary>
        public void PreStartGame()
        {
            lesson.gameObject.SetActive(true);
            Time.timeScale = 1;
            _consensus = 50;
            // The Start event goes out before _currentState becomes Gaming, and OnGameStateChange
            // handles it synchronously within this call.
            EventManager.InvokeGameStateChangeEvent(EGameState.Start);
            EventManager.InvokeRefreshItemEvent();
            _currentState = EGameState.Gaming;
            _animatorF.gameObject.SetActive(true);
            _animatorT.Play("telangpu");
            _animatorF.Play("Idle");
            // Clears every bubble left in the scene from a previous round before the people are
            // reset.
            foreach (BubbleInstance bubble in FindObjectsOfType<BubbleInstance>())
            {
                Destroy(bubble.gameObject);
            }            
            foreach (People people in _peoples)
            {
                people.ResetPeople();
            }
            _goodWordCount = 0;
            _taleCount = 0;
            _combo = 0;
            itemCount = new int[3];

            _endUI.gameObject.SetActive(false);
            _round = 0;
            // Cleared last, so the next CheckState may start a fresh countdown if consensus is
            // already out of range.
            _wlLock = false;
        }
        /// <summary>
        /// 游戏开始
        /// </summary>
        public void StartGame()
        {
            Time.timeScale = 1;
            _consensus = 50;
            EventManager.InvokeGameStateChangeEvent(EGameState.Start);
            EventManager.InvokeRefreshItemEvent();
            _currentState = EGameState.Gaming;
            _animatorF.gameObject.SetActive(true);
            _animatorT.Play("telangpu");
            _animatorF.Play("Idle");
            foreach (BubbleInstance bubble in FindObjectsOfType<BubbleInstance>())
            {
                Destroy(bubble.gameObject);
            }            
            foreach (People people in _peoples)
            {
                people.ResetPeople();
            }
            _goodWordCount = 0;
            _taleCount = 0;
            _combo = 0;
            itemCount = new int[3];

            _endUI.gameObject.SetActive(false);
            _round = 0;
            _wlLock = false;
            // Resets the characters and rewrites both counter texts, which EndGame zeroed without
            // refreshing.
            CharacterManager.INSTANCE.GameRestart();
            _taleCountText.text = _taleCount.ToString();
            _goodWordCountText.text = _goodWordCount.ToString();
            EventManager.InvokeRefreshItemEvent();
        }

        /// <summary>
        /// 游戏重新开始
        /// </summary>
        public void ReStartGame()
        {
            StartGame();
        }
        
        /// <summary>
        /// 游戏继续
        /// </summary>
        public void ContinueGame()
        {
            // Restores normal time. Coroutine waits such as FinishCheck and PeopleAction use
            // scaled time, so they resume from where PauseGame froze them.
            Time.timeScale = 1;
            _currentState=EGameState.Gaming;
            EventManager.InvokeGameStateChangeEvent(_currentState);
        }

        /// <summary>
        /// 游戏暂停
        /// </summary>
        public void PauseGame()
        {
            Time.timeScale = 0;
            _currentState=EGameState.Pause;
            EventManager.InvokeGameStateChangeEvent(_currentState);
        }

        public void EndGame(EEndType endType)
        {
            // End is set first, so CheckState and WinOrLose, which require Gaming, cannot start or
            // decide another verdict.
            _currentState = EGameState.End;
            
            _animatorF.gameObject.SetActive(false);
            _goodWordCount = 0;
            _taleCount = 0;
            _animatorF.Play("Idle");
            switch (endType)
            {
                case EEndType.Fail:
                    _endUI.gameObject.SetActive(true);
                    EventManager.InvokePlayEndVideoEvent(true);
                    break;
                case EEndType.Win:
                    _endUI.gameObject.SetActive(true);
                    EventManager.InvokePlayEndVideoEvent(false);
                    break;
                default:
                    break;
            }
            
            // Stops the spawner, any verdict countdown, item skills and a running freeze timer.
            // EndFreeze then undoes the freeze effects that the stopped timer would have undone.
            StopAllCoroutines();
            EndFreeze();
            EventManager.InvokeGameStateChangeEvent(_currentState);
            // Started after StopAllCoroutines so it survives. The end animations and video get one
            // second of scaled time before time is frozen.
            StartCoroutine(AsyncStopTime(1f));
        }

        IEnumerator AsyncStopTime(float delayTime)
        {
            yield return new WaitForSeconds(delayTime);
            // Stays frozen until a start or continue method sets the time scale back to 1.
            Time.timeScale = 0;
        }

        private bool _wlLock = false;
        private Coroutine _finishCheckCoroutine;
        private Coroutine _peopleActionCoroutine;
        private void CheckState()
        {
            // 未开启终局判定锁，且当前气泡度低于0% 或者 大于100%
            if (!_wlLock && (_consensus <= 0 || _consensus >= 100))
            {
                // 且终局锁关闭，启用终局判定时间
                if (_currentState is EGameState.Gaming)
                {
                    _wlLock = true;
                    //启用协程，判定10秒是否会恢复到正常气泡度，否则则触发终局判定
                    _finishCheckCoroutine = StartCoroutine(FinishCheck());
                }
            }

            // Recovery means strictly between 0 and 100. For example, consensus moving from 100 to
            // 99 cancels the countdown and returns the character to Idle.
            if (_wlLock && _consensus >0 && _consensus<100)
            {
                if (_currentState is EGameState.Gaming)
                {
                    _wlLock = false;
                    CancelFinishCheck();
                    _animatorF.Play("Idle");
                }
            }
        }

        /// <summary>
        /// Stops a pending verdict countdown, if one is running.
        /// </summary>
        private void CancelFinishCheck()
        {
            if (_finishCheckCoroutine != null)
            {
                StopCoroutine(_finishCheckCoroutine);
                _finishCheckCoroutine = null;
            }
        }
        
        /// <summary>
        /// 终局判定协程
        /// </summary>
        /// <returns></returns>
        IEnumerator FinishCheck()
        {
            // The colour and banner are chosen once, from the consensus at the moment the
            // countdown starts.
            foreach (var number in _numbers)
            {
                if (_consensus <= 0)
                {
                    number.color = Color.red;
                    redWin.SetActive(true);
                }
                if (_consensus >= 100)
                {
                    number.color = Color.green;
                    greenWin.SetActive(true);
                }
            }
            _animatorF.SetTrigger("FinishCheck");
            // Re-checks only after the full wait. A recovery during the wait is handled by
            // CheckState cancelling this coroutine.
            yield return new WaitForSeconds(finishCheckTime+0.5f);
            WinOrLose();
        }

        public GameObject greenWin;
        public GameObject redWin;

        /// <summary>
        /// Decides the end only if consensus is still out of range and play is still on: 0 or below
        /// loses, 100 or above wins. The lock is cleared either way.
        /// </summary>
        void WinOrLose()
        {
            //任然超过阈值，方可判定
            if (_consensus <= 0 && _currentState is EGameState.Gaming)
            {
                VolumeManager.Instance.PlayOneShotSFX("Boom_Bubble");
                EndGame(EEndType.Fail);
            }
            else if(_consensus>=100 && _currentState is EGameState.Gaming)
            {
                VolumeManager.Instance.PlayOneShotSFX("Smaller_Bubble");
                EndGame(EEndType.Win);
            }

            _wlLock = false;
        }
        
        /// <summary>
        /// Every half second of scaled time, one randomly chosen person spawns a one-hit, non-bonus
        /// bubble. This runs until stopped by a restart or EndGame.
        /// </summary>
        IEnumerator PeopleAction()
        {
            while(true)
            {
                yield return new WaitForSeconds(0.5f);
                _peoples[UnityEngine.Random.Range(0, _peoples.Count)].SpawnBubble(1,false);
            }
        }
        
        /// <summary>
        /// 添加气泡
        /// </summary>
        /// <param name="isTale"></param>
        /// <param name="count"></param>
        public void AddBubble(bool isTale,int count)
        {
            // The counter grows by count even when count is zero or negative; the loop below then
            // adds nothing.
            if (isTale)
            {
                _taleCount += count;
                _taleCountText.text = _taleCount.ToString();
            }
            else
            {
                _goodWordCount += count;
                _goodWordCountText.text = _goodWordCount.ToString();
            }

            // Counts count down to zero, so count 3 gives three draws. The same person can be
            // picked more than once.
            for (; count-- > 0;)
            {
                _peoples[UnityEngine.Random.Range(0, _peoples.Count)].AddOneBubble(isTale);
            }
        }

        public void RemoveBubble(bool isTale)
        {
            if (isTale)
            {
                _taleCount-=1;
                // The count is floored at zero, so extra removals cannot push it negative.
                _taleCount = _taleCount < 0 ? 0 : _taleCount;
                _taleCountText.text = _taleCount.ToString();
                
            }
            else
            {
                _goodWordCount-=1;
                _goodWordCount = _goodWordCount < 0 ? 0 : _goodWordCount;
                _goodWordCountText.text = _goodWordCount.ToString();
            }
        }
        
        /// <summary>
        /// 大气泡受到攻击或者主动点击进行判定
        /// </summary>
        /// <param name="isTale"></param>
        public void BubbleBoom(bool isTale,bool isBonus)
        {
            if (isTale)
            {
                VolumeManager.Instance.PlayOneShotSFX("LargeBubbleBigger_Bubble");
                // A bonus rumour costs a fixed 20. Other rumours cost taleReward and good words
                // add goodWardReward, 10 each by default. None of these is clamped here.
                if (isBonus)
                {
                    _consensus -= 20;
                }
                else
                {
                    _consensus -= taleReward;
                }
                
            }
            else
            {
                VolumeManager.Instance.PlayOneShotSFX("LargeBubbleSmaller_Bubble");
                _consensus += goodWardReward;
            }
            EventManager.InvokeConsensusUpdateEvent(_consensus);
        }

        /// <summary>
        /// 生成人物气泡
        /// </summary>
        /// <param name="hp"></param>
        public void BonusBubble(int hp)
        {
            // Same random pick as the spawner, but the bubble is flagged bonus and uses the given
            // hit points.
            _peoples[UnityEngine.Random.Range(0, _peoples.Count)].SpawnBubble(hp,true);
        }
        
        /// <summary>
        /// 刘德华派红包
        /// </summary>
        public void LiuDeHua()
        {
            if (itemCount[0] > 0)
            {
                Debug.Log("使用道具-刘德华派红包");
                itemCount[0]--;
                EventManager.InvokeRefreshItemEvent();
                // The integer Range picks one of three sound variants, suffixed 0, 1 or 2.
                VolumeManager.Instance.PlayOneShotSFX("LuckyMoney_Mouse_"+UnityEngine.Random.Range(0,3));
                StartCoroutine(LuckyMoneySkill());
            }
        }
        IEnumerator LuckyMoneySkill()
        {

            // 大旋风扫射技能
            for (int round = 0; round < 5; round++) // 五轮旋风
            {
                // Round 0 is even, so the five rounds run reverse, forward, reverse, forward,
                // reverse, with six shots each and 0.1 s between shots.
                if (round % 2 == 1) // 奇数轮正向扫射
                {
                    for (int i = 0; i < 6; i++) // 每轮发射6个子弹
                    {
                        yield return new WaitForSeconds(0.1f);
                        LuckyMoney luckyMoney = Instantiate(AssetsLibrary.LoadResource<LuckyMoney>(GameConstant.LUCKYMONEY_PREFAB));
                        // Forward rounds pass index 0..5, which gives angles 0 to 75 degrees in
                        // 15-degree steps with the default angles.
                        Vector2 dir = GetSweepingDirection(6, i); // 正向扫射
                        luckyMoney.transform.position = _luckyMoneySpawnPoint.position;
                        luckyMoney.Shoot(dir); // 发射子弹
                    }
                }
                else // 偶数轮反向扫射
                {
                    for (int i = 6;  i > 0; i--) // 每轮发射6个子弹
                    {
                        yield return new WaitForSeconds(0.1f);
                        LuckyMoney luckyMoney = Instantiate(AssetsLibrary.LoadResource<LuckyMoney>(GameConstant.LUCKYMONEY_PREFAB));
                        // Reverse rounds pass index 6 down to 1, which gives angles 90 down to 15
                        // degrees.
                        Vector2 dir = GetSweepingDirection(6, i); // 反向扫射
                        luckyMoney.transform.position = _luckyMoneySpawnPoint.position;
                        luckyMoney.Shoot(dir); // 发射子弹
                    }
                }
            }
        }
        
        
        /// <summary>
        /// 使用道具-刷个火箭
        /// </summary>
        public void UseRocketItem()
        {
            if(itemCount[1]>0)
            {
                Debug.Log("使用道具-刷个火箭");
                itemCount[1]--;
                EventManager.InvokeRefreshItemEvent();
                VolumeManager.Instance.PlayOneShotSFX("Rocket_Mouse");
                _itemA.SetTrigger("Rocket");
                StartCoroutine(RocketSkill());
            }
        }
        /// <summary>
        /// 生成火箭
        /// </summary>
        /// <returns></returns>
        IEnumerator RocketSkill()
        {
            // The delay waits 1.5 s of scaled time after the rocket animation trigger.
            yield return new WaitForSeconds(1.5f);
            // Uses the first five entries of _peoples by position, so the list needs at least five
            // people.
            for (int i = 0; i < 5; i++)
            {
                _peoples[i].SpawnGoodBubble();
            }
        }
        
        /// <summary>
        /// 加共识度
        /// </summary>
        /// <param name="value"></param>
        public void AddConsensus(int value=10)
        {
            _consensus += value;
            // Capped only at 100, and the default adds 10. A value of 95 becomes 100, which counts
            // as out of range and can start a winning countdown.
            _consensus = _consensus > 100 ? 100 : _consensus;
            EventManager.InvokeConsensusUpdateEvent(_consensus);
        }

        public void UseFreezeItem()
        {
            if(itemCount[2]>0)
            {
                Debug.Log("使用道具-禁言");
                // Started before the stock is decremented. The flag and the event go out on the
                // first step of this call.
                StartCoroutine(FreezeAttacker());
                itemCount[2]--;
                EventManager.InvokeRefreshItemEvent();
                VolumeManager.Instance.PlayOneShotSFX("Mute_Mouse");
                _itemA.SetTrigger("Mute");
                Jinyan.SetActive(true);
            }
        }

        IEnumerator FreezeAttacker()
        {
            _isAttackerFrozen = true;
            EventManager.InvokeFreezeEvent(_isAttackerFrozen);
            // With the default 0.5 s, EndFreeze hides the mute animation half a second later
            // unless EndGame has already done so.
            yield return new WaitForSeconds(frozenTime);
            EndFreeze();
        }

        /// <summary>
        /// Hides Jinyan and gives the attacker the keys back; EndGame calls it too, since it stops
        /// a running FreezeAttacker.
        /// </summary>
        private void EndFreeze()
        {
            Jinyan.SetActive(false);
            _isAttackerFrozen=false;
            EventManager.InvokeFreezeEvent(_isAttackerFrozen);
        }

        #region 测试方法

        /// <summary>
        /// 生成从左上角随机方向发射的向量方向
        /// </summary>
        /// <param name="minAngle">最小角度（单位：度）</param>
        /// <param name="maxAngle">最大角度（单位：度）</param>
        /// <returns>随机方向的单位向量</returns>
        private Vector2 GetRandomDirection(float minAngle, float maxAngle)
        {
            // 生成随机角度（单位：度）
            float angleDeg = UnityEngine.Random.Range(minAngle, maxAngle);

            // 将角度转换为弧度
            float angleRad = angleDeg * Mathf.Deg2Rad;

            // 计算单位向量
            Vector2 direction = new Vector2(Mathf.Cos(angleRad), Mathf.Sin(angleRad));

            return direction;
        }

        /// <summary>
        /// 获取一个旋转方向
        /// </summary>
        /// <param name="total">总发射数</param>
        /// <param name="index">方向编号</param>
        /// <returns></returns>
        private Vector2 GetSweepingDirection(int total, int index)
        {
            // 计算每个发射的角度偏移
            float angleStep = (maxAngle - minAngle) / total;

            // 计算当前发射的角度
            float angle = angleStep * index;

            // 转换为弧度
            float angleRad = angle * Mathf.Deg2Rad;

            // 计算方向向量
            Vector2 direction = new Vector2(-Mathf.Cos(angleRad), Mathf.Sin(angleRad));

            return direction;
        }
        #endregion
    }
}
