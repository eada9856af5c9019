/*
 * Runs a crown pickup in a 2D scene. On start it raises the static zoom event with its own
 * transform, zoom and follow time. While the main camera has a CameraFollow, the crown is put back
 * near its respawn point whenever it drops below y = -3. The first player to touch it becomes
 * master, but only if no player in the player list already is; the crown then destroys itself and
 * raises the stop event.
 */
using UnityEngine;
using UnityEngine.Events;

namespace Com.BriroRex.Pyramids
{
    public class Crown : MonoBehaviour
    {
        /// <summary>
        /// Backing store for ZoomEvent; handlers receive the crown's transform, zoom and follow
        /// time.
        /// </summary>
        private static UnityAction<Transform, float,float> zoomEvent;
        public static UnityAction stopEvent;

        [SerializeField] private float zoom;
        [SerializeField] private float followTime;

        [SerializeField] private Vector2 respawnPoint;
        private float respawnRange;

        public static UnityAction<Transform, float,float> ZoomEvent
        {
            get
            {
                return zoomEvent;
            }

            set
            {
                zoomEvent = value;
            }
        }
        private Rigidbody2D myRigidbody;

        private void Start()
        { 
            myRigidbody = GetComponent<Rigidbody2D>();
            if(ZoomEvent != null && GameMgr.Instance.Start)
            {
            	ZoomEvent.Invoke(transform, zoom, followTime);
            }
        }

        private void Update()
        {
            if(Camera.main.GetComponent<CameraFollow>() && transform.position.y < -3)
            {
                Respawn();
            }
        }

        /// <summary>
        /// The camera's full vertical view height is used as a horizontal span. With
        /// orthographicSize 5 the span is 10, so x lands in [-5, 5) around the respawn point and y
        /// is exactly the respawn point's y. Horizontal speed is cleared and falling speed is kept.
        /// </summary>
        public void Respawn()
        {
            respawnRange = Camera.main.orthographicSize * 2;
            myRigidbody.velocity = new Vector2(0, myRigidbody.velocity.y);
            Vector2 randomPosition = new Vector2((Random.value * respawnRange) - respawnRange/2, 0);
            transform.position = respawnPoint +randomPosition;
        }

        private void OnCollisionEnter2D(Collision2D collision)
        {
            Player2D player = collision.gameObject.GetComponent<Player2D>();
            if (player != null)
            {
                if (!player.IsMaster)
                {
                    foreach (Player2D p in Player2D.playerList)
                    {
                        if (p.IsMaster)
                        {
                            return;
                        }
                    }

                    player.IsMaster = true;
                    Destroy(gameObject);
                    if (stopEvent != null)
                    {
                        stopEvent.Invoke();
                    }
                }
            }
            
        }
    }
}
