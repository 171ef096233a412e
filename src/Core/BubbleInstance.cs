/*
 * Sets up a bubble's look from the data record chosen by its ID, pushes it upward with physics,
 * and bursts it. InitBubble must run before ShootToTarget, clicks or collisions, because each of
 * these reads the record again through the stored ID. A bubble bursts when it enters a trigger
 * tagged "LargeBubble", which also reports to the battle manager. A tale bubble also bursts when
 * clicks bring its hit points to zero.
 */
using System.Collections;
using System.Collections.Generic;
using TMPro;
using UnityEngine;

namespace Core
{
    public class BubbleInstance : MonoBehaviour
    {
        public float speed = 100;
        public float factory = 50;

        [SerializeField]
        private SpriteRenderer _fillSprite;
        [SerializeField]
        private SpriteRenderer _borderSprite;

        [SerializeField]
        private TMP_Text _text;

        private int _bubbleID;
        /// <summary>
        /// Only clicks on tale bubbles lower this value. A value above 1 also picks the yellow look
        /// with the larger border in InitBubble.
        /// </summary>
        public int _hp;

        public int Hp { get => _hp; }
        /// <summary>
        /// This reads the shared data record on every access, so _bubbleID must already be set by
        /// InitBubble.
        /// </summary>
        public bool IsTale { get => Manager.DataCenter.GetBubbleByID(_bubbleID).isTale; }

        public GameObject baozha;

        private Rigidbody2D _rb;
        Animator animator;
        /// <summary>
        /// The object needs a Rigidbody2D and an Animator, because ShootToTarget and
        /// OnBubbleClicked use them.
        /// </summary>
        void Awake()
        {
            _rb = GetComponent<Rigidbody2D>();
            animator = GetComponent<Animator>();
        }

        private void OnTriggerEnter2D(Collider2D collision)
        {
            // The bubble reports to the battle manager before Boom runs, because Boom destroys
            // this object.
            if (collision.CompareTag("LargeBubble"))
            {
                Bubble bubble = Manager.DataCenter.GetBubbleByID(_bubbleID);
                // The second argument is true only for the bonus bubble.
                Manager.BattleManager.INSTANCE.BubbleBoom(bubble.isTale, _bubbleID == GameConstant.BONUS_BUBBLE_ID);

                Boom();
            }
        }

        #region Init
        public void InitBubble(int bubbleID, int hp)
        {
            if (hp > 1) 
            {
                _bubbleID = GameConstant.BONUS_BUBBLE_ID;
            }

            Bubble bubble = Manager.DataCenter.GetBubbleByID(bubbleID);
            _bubbleID = bubbleID;
            _hp = hp;

            _text.text = bubble.info;

            if(bubble.bubbleType == EBubbleType.YouXiao)
            {
                _text.gameObject.transform.localScale = new Vector3(0.13f, 0.13f, 0.13f);
            }
            // Border and fill get the same sprite, chosen by shape type. A type outside these four
            // cases keeps the prefab's sprites.
            switch (bubble.bubbleType)
            {
                case EBubbleType.Yuan:
                    _borderSprite.sprite = AssetsLibrary.LoadResource<Sprite>(GameConstant.CIRCLE_BUBBLE);
                    _fillSprite.sprite = AssetsLibrary.LoadResource<Sprite>(GameConstant.CIRCLE_BUBBLE);
                    break;
                case EBubbleType.Juxing:
                    _borderSprite.sprite = AssetsLibrary.LoadResource<Sprite>(GameConstant.RECT_BUBBLE);
                    _fillSprite.sprite = AssetsLibrary.LoadResource<Sprite>(GameConstant.RECT_BUBBLE);
                    break;
                case EBubbleType.YouXiao:
                    _borderSprite.sprite = AssetsLibrary.LoadResource<Sprite>(GameConstant.BOOM_BUBBLE);
                    _fillSprite.sprite = AssetsLibrary.LoadResource<Sprite>(GameConstant.BOOM_BUBBLE);
                    break;
                case EBubbleType.YunTu:
                    _borderSprite.sprite = AssetsLibrary.LoadResource<Sprite>(GameConstant.CLOUD_BUBBLE);
                    _fillSprite.sprite = AssetsLibrary.LoadResource<Sprite>(GameConstant.CLOUD_BUBBLE);
                    break;
            }

            // Bubbles with more than one hit point turn yellow on both layers, and the border is
            // drawn at 1.2 scale over the fill, so a rim shows. Bubbles with one hit point only
            // recolor the border: red for tales, green otherwise.
            if (_hp > 1) 
            {
                Debug.Log(gameObject.name);
                _borderSprite.color = Color.yellow;
                _fillSprite.color = Color.yellow;
                _borderSprite.gameObject.transform.localScale = new Vector2(1.2f, 1.2f);
                _fillSprite.gameObject.transform.localScale = Vector2.one;
            }
            else
            {
                _borderSprite.color = bubble.isTale ? Color.red : Color.green;
            }
        }
        #endregion

        #region Function
        public void ShootToTarget()
        {
            Vector3 targetPosition = Vector3.up;
            // Integer division steps the extra lift in blocks of ten rounds past round 14. Round
            // 20 gives 6 / 10 = 0, which is clamped to 1. Round 24 gives 200.
            int roundFactory = Manager.BattleManager.INSTANCE.Round > 14 ? (Manager.BattleManager.INSTANCE.Round - 14) / 10 * 200 : 1;
            roundFactory = roundFactory < 1 ? 1 : roundFactory;
            Debug.Log($"roundFactory[{roundFactory}]");
            // A tale bubble gets one push at once of (0, speed + roundFactory), for example 101
            // with the defaults.
            if (Manager.DataCenter.GetBubbleByID(_bubbleID).isTale) 
            {
                _rb.AddForce(targetPosition * speed + new Vector3(0, roundFactory, 0), ForceMode2D.Force);
            }
            else
            {
                StartCoroutine(AsyncShoot(targetPosition, roundFactory));
            }
        }

        //等待气泡移动到指定位置后发射
        private IEnumerator AsyncShoot(Vector3 direction, int roundFactory)
        {
            
            // With the defaults, the delayed upward push is 100 * 50 + roundFactory = 5001.
            yield return new WaitForSeconds(0.5f);
            _rb.AddForce(Vector2.up * speed * factory + new Vector2(0, roundFactory), ForceMode2D.Force);
        }

        /// <summary>
        /// Every click plays the animation and sound. Only tale bubbles lose hit points, so a tale
        /// with hp 2 bursts on its second click.
        /// </summary>
        public void OnBubbleClicked()
        {
            animator.SetTrigger("click");
            VolumeManager.Instance.PlayOneShotSFX("ClickBubble_Bubble");
            if (Manager.DataCenter.GetBubbleByID(_bubbleID).isTale)
            {
                _hp--;
                if (_hp <= 0)
                {
                    Boom();
                }
            }
        }

        private void Boom()
        {
            Instantiate(baozha, transform.position, Quaternion.identity);
            Destroy(gameObject);
        }
        #endregion
    }

}
