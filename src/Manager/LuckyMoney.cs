/*
 * A projectile that Shoot pushes with a single AddForce call. It is removed once it strays more
 * than maxDistance from the position Start recorded, or on any game state change. When it hits a
 * Bubble-tagged collider whose BubbleInstance is a tale, it spawns the firework prefab at the
 * bubble, plays the FireWork sound and destroys the bubble; the projectile itself carries on.
 */
using Core;
using UnityEngine;

namespace Manager {
    public class LuckyMoney : MonoBehaviour
    {
        public float speed = 300f;
        [SerializeField]
        private Rigidbody2D _rb;
        private Vector2 _spawnPos;
        public float maxDistance = 1000f;

        void Start()
        {
            _spawnPos = transform.position;
            EventManager.GameStateChangeEvent += OnGameStateChange;
        }

        private void OnDestroy()
        {
            EventManager.GameStateChangeEvent -= OnGameStateChange;
        }

        /// <summary>
        /// Any game state change removes it, not only GameExit.
        /// </summary>
        private void OnGameStateChange(EGameState state)
        {
            Destroy(gameObject);
        }

        public void Shoot(Vector2 direction)
        {
            _rb.AddForce(direction * speed,ForceMode2D.Force);
        }

        void Update()
        {
            if (Vector2.Distance(_spawnPos, transform.position) > maxDistance)
            {
                Destroy(gameObject);
            }
        }

        private void OnTriggerEnter2D(Collider2D collision)
        {
            if (collision.CompareTag("Bubble") && collision.GetComponent<BubbleInstance>().IsTale)
            {
                GameObject firework = Instantiate(AssetsLibrary.LoadResource<GameObject>(GameConstant.FIREWORK_PREFAB));
                firework.transform.position = collision.transform.position;
                MonoSingleton<VolumeManager>.Instance.PlayOneShotSFX("FireWork");
                Destroy(collision.gameObject);
            }
        }

    }
}
