/*
 * Keeps two counters of queued good words and tales; AddOneBubble fills them and ResetPeople
 * clears them. SpawnBubble turns one queued entry, a bonus request or a multi-hit request into a
 * launched BubbleInstance. It then tells the battle manager which kind it removed. SpawnGoodBubble
 * launches a random good word without touching the counters or the battle manager.
 */
using UnityEngine;

namespace Core
{
    public class People : MonoBehaviour
    {

        [SerializeField]
        private Transform _spawnPos;

        /// <summary>
        /// Each ordinary single-hit launch in SpawnBubble decrements one of these counters.
        /// </summary>
        private int _goodWordCount;
        private int _taleCount;

        void Start()
        {

        }

        public void ResetPeople()
        {
            _goodWordCount = 0;
            _taleCount = 0;
        }

        public void AddOneBubble(bool isTale)
        {
            if (isTale)
            {
                _taleCount++;
            }
            else
            {
                _goodWordCount++;
            }
        }


        /// <summary>
        /// A good word launched here starts at this spawner's position. SpawnBubble instead moves
        /// good words to the battle manager's spawn point.
        /// </summary>
        public void SpawnGoodBubble()
        {
            Bubble newBubble = Manager.DataCenter.SpawnRandomBubble(false);
            BubbleInstance bubbleInstance = Instantiate(AssetsLibrary.LoadResource<BubbleInstance>(GameConstant.BUBBLE_PREFAB));
            bubbleInstance.InitBubble(newBubble.id, 1);
            bubbleInstance.transform.position = _spawnPos.position;
            bubbleInstance.ShootToTarget();
        }

        /// <summary>
        /// When both counters are zero, only a bonus launch goes ahead.
        /// </summary>
        public void SpawnBubble(int hp = 1, bool isBonus = false)
        {
            if (_goodWordCount + _taleCount == 0 && !isBonus)
            {
                return;
            }

            Bubble newBubble = null;
            BubbleInstance bubbleInstance;
            // A bonus launch draws a random tale record, or the bonus record when hp is above 1.
            // It leaves both counters unchanged.
            if (isBonus)
            {
                newBubble = Manager.DataCenter.SpawnRandomBubble(true);

                if (hp > 1)
                {
                    newBubble = Manager.DataCenter.GetBubbleByID(GameConstant.BONUS_BUBBLE_ID);
                    VolumeManager.Instance.PlayOneShotSFX("ShootBigBubble_Bubble");
                }
                else
                {
                    VolumeManager.Instance.PlayOneShotSFX("ShootTale_Bubble");
                }

            }
            else
            {
                if (hp == 1)
                {
                    if (UnityEngine.Random.Range(0, 1) > 0)
                    {
                        newBubble = Manager.DataCenter.SpawnRandomBubble(_goodWordCount <= 0);
                        if (_goodWordCount > 0)
                        {
                            _goodWordCount--;
                            VolumeManager.Instance.PlayOneShotSFX("ShootGoodWood_Bubble");
                        }
                        else
                        {
                            _taleCount--;
                            VolumeManager.Instance.PlayOneShotSFX("ShootTale_Bubble");
                        }
                    }
                    else
                    {
                        // This takes a tale while any remain, otherwise a good word. With 0 good
                        // words and 2 tales, the tale count drops to 1.
                        newBubble = Manager.DataCenter.SpawnRandomBubble(_taleCount > 0);
                        if (_taleCount > 0)
                        {
                            _taleCount--;
                            VolumeManager.Instance.PlayOneShotSFX("ShootTale_Bubble");
                        }
                        else
                        {
                            _goodWordCount--;
                            VolumeManager.Instance.PlayOneShotSFX("ShootGoodWood_Bubble");
                        }
                    }
                }
                else
                {
                    // A multi-hit launch that is not a bonus always uses the bonus record and
                    // consumes neither counter.
                    newBubble = Manager.DataCenter.GetBubbleByID(GameConstant.BONUS_BUBBLE_ID);
                    VolumeManager.Instance.PlayOneShotSFX("ShootBigBubble_Bubble");
                }
            }


            bubbleInstance = Instantiate(AssetsLibrary.LoadResource<BubbleInstance>(GameConstant.BUBBLE_PREFAB));
            bubbleInstance.InitBubble(newBubble.id, hp);
            if (newBubble.isTale)
            {
                bubbleInstance.transform.position = _spawnPos.position;
            }
            else
            {
                bubbleInstance.transform.position = Manager.BattleManager.INSTANCE.GoodWordSpawnPos.position;
            }
            bubbleInstance.ShootToTarget();
            // This runs for every launch, bonus launches included, with the record's tale flag.
            Manager.BattleManager.INSTANCE.RemoveBubble(newBubble.isTale);
        }

    }
}
