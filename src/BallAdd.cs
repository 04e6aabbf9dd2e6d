/*
 * A pickup ball registers with GManager once and drops straight down each time it is enabled. On
 * hitting a layer 11 object, it tweens to the anchor, adds numAdd balls through GManager.AddBall,
 * and returns to the pool.
 */
using UnityEngine;

public class BallAdd : MonoBehaviour
{
    public Rigidbody2D rigidBody;
    public CircleCollider2D circleCollider;

    public SpriteRenderer sprite;

    /// <summary>
    /// Number passed to AddBall when the move back finishes; defaults to 1.
    /// </summary>
    public int numAdd = 1;

    // Use this for initialization
    void Awake()
    {
        GManager.Instance.PushToBallAddList(this);
    }

    void OnEnable()
    {
        sprite.sprite = GManager.Instance.ballSprites[GManager.Instance.playerInfo.m_UsingBall];

        circleCollider.enabled = true;
        rigidBody.velocity = new Vector2(0f, 0f);
        // A fixed downward impulse of 10, unlike Ball, which uses shootDir.
        rigidBody.AddForce(new Vector2(0f, -10f), ForceMode2D.Impulse);
    }

    void OnCollisionEnter2D(Collision2D collision)
    {
        if (collision.gameObject.layer == 11)
        {
            rigidBody.velocity = new Vector2(0f, 0f);
            circleCollider.enabled = false;

            // Uses the no-argument GetAnchorPos, while Ball passes its own position.
            Vector3 anchorPos = GManager.Instance.GetAnchorPos();
            Vector3 currentPos = transform.position;
            currentPos.y = anchorPos.y;
            transform.position = currentPos;

            LeanTween.move(gameObject, anchorPos, 0.25f).setOnComplete(MoveBackComplete);
        }
    }

    private void MoveBackComplete()
    {
        GManager.Instance.AddBall(numAdd);
        SimplePool.Despawn(gameObject);
    }

    public void ForceDespawn()
    {
        if (gameObject.activeInHierarchy)
        {
            // Cancelling the tween first means a forced despawn never calls AddBall.
            LeanTween.cancel(gameObject);
            rigidBody.velocity = new Vector2(0f, 0f);
            circleCollider.enabled = false;
            SimplePool.Despawn(gameObject);
        }
    }
}
