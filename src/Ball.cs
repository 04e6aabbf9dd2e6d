/*
 * A shot ball registers with GManager once. Each time the pool enables it, it launches with
 * GManager.shootDir. When it hits an object on layer 11, it stops, lines up with the anchor's
 * height, and tweens to the anchor over 0.25 seconds. Then it reports to GManager and returns to
 * the pool. A trigger named with Block24 sends it in a random direction, and ForceMoveBack and
 * ForceDespawn end a shot early.
 */
using UnityEngine;

public class Ball : MonoBehaviour
{
    public Rigidbody2D rigidBody;
    public CircleCollider2D circleCollider;

    public SpriteRenderer sprite;

    private bool shooting;

    // Use this for initialization
    void Awake()
    {
        // Awake runs once per pooled instance, so reused balls are not added to the list again.
        GManager.Instance.PushToBallList(this);
    }

    void OnEnable()
    {
        sprite.sprite = GManager.Instance.ballSprites[GManager.Instance.playerInfo.m_UsingBall];

        int index = GManager.Instance.playerInfo.m_UsingBall;
        // Ball indices 14 and above use radius 0.22; lower ones use 0.1475.
        if(index >= 14)
        {
            circleCollider.radius = 0.22f;
        }
        else
        {
            circleCollider.radius = 0.1475f;
        }

        circleCollider.enabled = true;
        // Velocity is cleared before the impulse so speed left from an earlier use does not add to
        // shootDir.
        rigidBody.velocity = new Vector2(0f, 0f);
        rigidBody.AddForce(GManager.Instance.shootDir, ForceMode2D.Impulse);
        shooting = true;
    }

    void OnDisable()
    {
        shooting = false;
    }

    void OnCollisionEnter2D(Collision2D collision)
    {
        // The collider is turned off so nothing else hits the ball during the tween; snapping y
        // first makes the tween move only sideways.
        if (collision.gameObject.layer == 11)
        {
            shooting = false;
            rigidBody.velocity = new Vector2(0f, 0f);
            circleCollider.enabled = false;

            Vector3 anchorPos = GManager.Instance.GetAnchorPos(transform.position);
            Vector3 currentPos = transform.position;
            currentPos.y = anchorPos.y;
            transform.position = currentPos;

            LeanTween.move(gameObject, anchorPos, 0.25f).setOnComplete(MoveBackComplete);
        }
    }

    void OnTriggerEnter2D(Collider2D collision)
    {
        // Matches by substring, so any collider whose name contains Block24 redirects the ball.
        if (collision.name.Contains("Block24"))
        {
            rigidBody.velocity = new Vector2(0f, 0f);
            rigidBody.AddForce(GManager.Instance.GetRandomForce(), ForceMode2D.Impulse);
        }
    }

    private void MoveBackComplete()
    {
        // GManager is told before the ball goes back to the pool.
        GManager.Instance.OnBallMoveBackComplete(this);
        SimplePool.Despawn(gameObject);
    }

    public void ForceMoveBack()
    {
        shooting = false;
        rigidBody.velocity = new Vector2(0f, 0f);
        circleCollider.enabled = false;

        // Unlike the collision path, y is not snapped first, so the tween starts from where the
        // ball is.
        Vector3 anchorPos = GManager.Instance.GetAnchorPos(transform.position);
        LeanTween.move(gameObject, anchorPos, 0.25f).setOnComplete(MoveBackComplete);
    }

    public bool IsShooting()
    {
        return shooting;
    }

    public void ForceDespawn()
    {
        // Already-despawned balls are skipped; cancelling the tween stops MoveBackComplete, so
        // GManager is not notified.
        if (gameObject.activeInHierarchy)
        {
            LeanTween.cancel(gameObject);
            shooting = false;
            rigidBody.velocity = new Vector2(0f, 0f);
            circleCollider.enabled = false;
            SimplePool.Despawn(gameObject);
        }
    }
}
