/*
 * Drives one item button: clicking starts a cooldown that fills the mask image over time and tells
 * BattleManager the item at index is cooling, while refresh events copy that item's count into the
 * label and enable the button only when it is off cooldown and the count is above zero. Game state
 * changes clear the mask and the cooling flag.
 */
using System.Collections;
using Core;
using Manager;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace UI
{
    public class ItemBox : MonoBehaviour
    {
        [SerializeField]
        private float _cooldownDuration = 5f;
        /// <summary>
        /// Slot in BattleManager.INSTANCE.itemCount, also passed to ChangeCool.
        /// </summary>
        public int index;

        [SerializeField]
        private Button _btn;

        [SerializeField]
        private TMP_Text _count;
        
        [SerializeField]
        private Image _mask;

        private bool _isCoolingDown = false;


        // Start is called once before the first execution of Update after the MonoBehaviour is created
        void Start()
        {
             _btn.onClick.AddListener(StartCooldown);

             _mask.fillAmount = 0;
             
             // Handlers are removed again in OnDestroy.
             EventManager.RefreshItemEvent += OnRefresh;
             EventManager.GameStateChangeEvent += OnGameStateChange;
             
        }

        private void OnDestroy()
        {
            EventManager.RefreshItemEvent -= OnRefresh;
            EventManager.GameStateChangeEvent -= OnGameStateChange;
        }

        void OnGameStateChange(EGameState state)
        {
            _mask.fillAmount = 0;
            _isCoolingDown = false;
        }

        void OnRefresh()
        {
            _count.text = BattleManager.INSTANCE.itemCount[index].ToString();
            _btn.interactable = !_isCoolingDown && BattleManager.INSTANCE.itemCount[index] > 0;
        }

        private void StartCooldown()
        {
            if (!_isCoolingDown)
            {
                StopAllCoroutines();
                StartCoroutine(Cooldown());
            }
        }

        private IEnumerator Cooldown()
        {
            
            _isCoolingDown = true;
            _btn.interactable = false; // 设置按钮不可按下
            
            BattleManager.INSTANCE.ChangeCool(index, true);

            float timer = 0;
            while (timer < _cooldownDuration)
            {
                // Fill grows linearly with elapsed time; with the default 5 seconds, 2.5 seconds
                // in gives 0.5, and the loop ends before the fill reaches 1.
                _mask.fillAmount = timer / _cooldownDuration;
                timer += Time.deltaTime;
                yield return null; // 等待下一帧
            }
            BattleManager.INSTANCE.ChangeCool(index, false);
            _mask.fillAmount = 0; // 重置Image遮罩
            // Reads the label rather than itemCount, so re-enabling depends on OnRefresh having
            // written the latest count.
            if (_count.text != "0")
            {
                _btn.interactable = true; // 允许再次按下的按钮状态
            }
           
            _isCoolingDown = false;
        }
    }
}
