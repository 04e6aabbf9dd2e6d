/*
 * A single grid block holding a hit counter, a board position and an id that selects its behavior.
 * Board code places it with Setup and moves it down with ScrollDown. Physics callbacks send ball
 * contact to TakeDamage for solid hits and to PowerUp for trigger overlaps. Ids 1 to 10 lose count
 * per hit; at zero they notify GManager, remove themselves through Board and may fire row, column
 * or square explosions. Other ids react on contact instead. Color follows the last digit of the
 * count, and LeanTween drives movement, the counter bubble and the shake.
 */
using UnityEngine;

public class Block : MonoBehaviour
{
    public ScoreText textCount;


    /// <summary>
    /// Selects behavior: 1 to 10 are counted blocks, of which 7 to 10 explode on break. Ids 18 to
    /// 21 and 24 react in PowerUp, and 21 also reacts in TakeDamage.
    /// </summary>
    public int id;
    public int x;
    public int y;

    /// <summary>
    /// Set true whenever PowerUp reacts or id 21 is hit; Setup clears it.
    /// </summary>
    public bool contacted = false;


    public SpriteRenderer sprite;

    /// <summary>
    /// Remaining hits: 100 until Setup assigns one, and clamped to zero by TakeDamage for counted
    /// blocks.
    /// </summary>
    private int count = 100;
    /// <summary>
    /// Guards BubbleAnim so overlapping hits don't start a second scale tween while one is running.
    /// </summary>
    private bool bubbleAnim = false;

    /// <summary>
    /// Prepares the block for a cell. c is stored and shown only when a text label is assigned;
    /// otherwise count keeps its previous value, so the color is computed from that value.
    /// </summary>
    public void Setup(int _x, int _y, int c)
    {
        if (this.textCount != null)
        {
            this.textCount.gameObject.SetActive(true);
            this.count = c;
            this.textCount.SetScore(count);
        }



        this.x = _x;
        this.y = _y;
        // set color

        this.contacted = false;
        this.SetColor();

        // Cleared in case the block is set up again before an earlier bubble tween finished and
        // released the guard.
        bubbleAnim = false;
    }

   
    /// <summary>
    /// Maps the last digit of count onto ten colors. 23 gives digit 3 and index 2, while 40 gives
    /// digit 0, which is treated as 10 and uses index 9, so blockColors needs at least ten entries.
    /// </summary>
    void SetColor()
    {
        if (this.sprite != null)
        {
            int c = this.count % 10;
            if (c == 0)
            {
                c = 10;
            }


            this.sprite.color = GManager.Instance.blockColors[c -1];
        }

    }

    
   
    
    /// <summary>
    /// Moves the block down numTile rows over 0.2 seconds. Landing on y == -1 sends it one tile
    /// below row 0 with no completion callback. Any other row snaps into place and checks for row 0
    /// when the tween ends.
    /// </summary>
    public void ScrollDown(int numTile)
    {
        this.y -= numTile;

        if (this.y == -1)
        {
            LeanTween.moveLocal(this.gameObject, Board.Instance.GetTilePosition(this.x, 0) - new Vector2(0, Board.Instance.tileSize), 0.2f);
        }
        else
        {
            LeanTween.moveLocal(this.gameObject, Board.Instance.GetTilePosition(this.x, this.y), 0.2f)
                .setOnComplete(OnScrollDownComplete);
        }
       
    }


    /// <summary>
    /// Runs after the scroll tween. A block that settles on row 0 shakes and plays the warning
    /// sound each time it arrives there.
    /// </summary>
    void OnScrollDownComplete()
    {
       
        this.transform.localPosition = Board.Instance.GetTilePosition(this.x, this.y);

        // color column has reached line defeat
        if (this.y == 0)
        {
            this.Shake();
            SoundManager.Instance.PlaySoundFx(SoundName.Warning);
        }
    }

    void OnCollisionEnter2D(Collision2D collision)
    {
        // Only collisions with objects on layer 8 count, and each costs a single hit.
        if (collision.gameObject.layer == 8)
        {
            SoundManager.Instance.PlaySoundFx(SoundName.Col);
            TakeDamage(1);
        }
    }

    public int GetCount()
    {
        return count;
    }


    /// <summary>
    /// Power Up
    /// </summary>
	void OnTriggerEnter2D(Collider2D collision)
    {
        // Trigger overlaps with layer 8 objects activate the power-up instead of dealing damage.
        if (collision.gameObject.layer == 8)
        {
            PowerUp();
        }
    }

    /// <summary>
    /// Power Up
    /// </summary>
    void PowerUp()
    {
       

        // Only ids 18 to 21 and 24 react; any other id does nothing here. The 18 to 20 explosions
        // pass 1, unlike the 999 used when a counted bomb block breaks.
        switch (this.id)
        {
            case 18:
                {

                    Vector3 eff = this.transform.position;
                    // The horizontal effect is centered at x = 0 at the block's height, so it lies
                    // across the block's row.
                    eff.x = 0;
                    eff.z = -5;
                    SimplePool.Spawn("EffectH", eff , Quaternion.identity);

                    this.contacted = true;
                    Board.Instance.ExplodeH(this.y, 1);

                    SoundManager.Instance.PlaySoundFx(SoundName.Laser);

                    break;
                }
            case 19:
                {

                    Vector3 eff = this.transform.position;
                    // The vertical effect keeps the block's x and is anchored at y = -1.
                    eff.y = -1;
				eff.z = -5;

                    SimplePool.Spawn("EffectV", eff, Quaternion.identity);

                    this.contacted = true;
                    Board.Instance.ExplodeV(this.x, 1);

                    SoundManager.Instance.PlaySoundFx(SoundName.Laser);
                    break;
                }
            case 20:
                {
                    Vector3 eff = this.transform.position;
                    eff.x= 0;
                    eff.z = -5;

                    SimplePool.Spawn("EffectH", eff, Quaternion.identity);


                    eff = this.transform.position;
                    eff.y = -1;
                    eff.z = -5;

                    SimplePool.Spawn("EffectV", eff, Quaternion.identity);


                    this.contacted = true;
                    // Hits both the row and the column through this block with 1.
                    Board.Instance.ExplodeVH(this.x,this.y, 1);

                    SoundManager.Instance.PlaySoundFx(SoundName.Laser);
                    break;
                }
            case 21:
                {
                    // destroy current block
                    SimplePool.Spawn("EffectBreakViolet", this.transform.position, Quaternion.identity);

                    this.contacted = true;

                    // Id 21 spawns a BallAdd object at its position and then removes itself
                    // through Board.
                    SimplePool.Spawn("BallAdd", this.transform.position, Quaternion.identity);

                    Board.Instance.DestroyBlock(this);

                    break;
                }
            case 24:
                {
                    // Id 24 only records the contact, with no effect or explosion.
                    this.contacted = true;
                    break;
                }

                

        }
    }


    /// <summary>
    /// Plays the break effect for a power-up id: violet for 21, and blue for 18, 19, 20 and 24.
    /// Counted ids spawn nothing here.
    /// </summary>
    public void DestroyEffect()
    {
        switch (this.id)
        {
            case 18:
                {
                    SimplePool.Spawn("EffectBreakBlue", this.transform.position, Quaternion.identity);
                    break;
                }

            case 19:
                {
                    SimplePool.Spawn("EffectBreakBlue", this.transform.position, Quaternion.identity);
                    break;
                }

            case 20:
                {
                    SimplePool.Spawn("EffectBreakBlue", this.transform.position, Quaternion.identity);
                    break;
                }

            case 21:
                {
                    // destroy current block
                    SimplePool.Spawn("EffectBreakViolet", this.transform.position, Quaternion.identity);

                    break;
                }

            case 24:
                {

				
					SimplePool.Spawn("EffectBreakBlue", this.transform.position, Quaternion.identity);
					break;
                }

        }

    }

    /// <summary>
    /// Ids 1 to 10 lose damage from count, recolor while above zero and break at zero. Other ids
    /// ignore damage, except 21, which acts as when its power-up triggers. For example, count 2
    /// with damage 1 becomes 1, and SetColor picks index 0; one more hit makes it 0 and breaks the
    /// block.
    /// </summary>
    public void TakeDamage(int damage = 1)
    {


        // Normal Block
        if (this.id >= 1 && this.id <= 10)
        {
            this.BubbleAnim();
            this.count -= damage;

            // Color is left as it was on reaching zero. A count driven below zero is clamped, so 3
            // damage on a count of 1 shows 0.
            if (this.count <= 0)
            {
                // destroy block
                this.count = 0;
            }
            else
            {
                // update color following count
                this.SetColor();

            }

            // Counted blocks must have textCount assigned, since it is read here without the null
            // check Setup makes.
            this.textCount.SetScore(this.count);

            if (this.count <= 0)
            {
                // GManager hears of the break before Board removes the block. Any explosion tied
                // to this id then fires from its x and y.
                GManager.Instance.OnBreakBlock(this);
                Board.Instance.DestroyBlock(this);

                // Ids 7, 8 and 9 clear the row, the column or both, and 10 a square around the
                // block, each passing 999. Ids 1 and 2 only spawn an orange burst, and 3 to 6 add
                // nothing.
                switch (this.id)
                {
                    case 7:
                        {

                            Vector3 eff = this.transform.position;
                            eff.x = 0;
                            eff.z = -5;
                            SimplePool.Spawn("EffectHRed", eff, Quaternion.identity);

                            Board.Instance.ExplodeH(this.y, 999);
                            SoundManager.Instance.PlaySoundFx(SoundName.Bomb);

                            break;
                        }
                    case 8:
                        {

                            Vector3 eff = this.transform.position;
                            eff.y = -1;
                            eff.z = -5;

                            SimplePool.Spawn("EffectVRed", eff, Quaternion.identity);

                            Board.Instance.ExplodeV(this.x, 999);
                            SoundManager.Instance.PlaySoundFx(SoundName.Bomb);
                            break;
                        }
                    case 9:
                        {
                            Vector3 eff = this.transform.position;
                            eff.x = 0;
                            eff.z = -5;

                            SimplePool.Spawn("EffectHRed", eff, Quaternion.identity);


                            eff = this.transform.position;
                            eff.y = -1;
                            eff.z = -5;

                            SimplePool.Spawn("EffectVRed", eff, Quaternion.identity);

                            Board.Instance.ExplodeVH(this.x, this.y, 999);
                            SoundManager.Instance.PlaySoundFx(SoundName.Bomb);
                            break;
                        }
                    case 10:
                        {
                            Board.Instance.ExplodeSquare(this.x, this.y, 999);
                            SoundManager.Instance.PlaySoundFx(SoundName.Bomb);
                            break;
                        }
                    case 1:
                    case 2:
                        {
                            SimplePool.Spawn("EffectBreakOrange", this.transform.position, Quaternion.identity);

                            break;
                        }
                }
            }
        }// end normal block
        else
        {
            // Only id 21 reacts when hit; the 18 to 20 and 24 power-ups respond solely to trigger
            // contact.
            switch(this.id)
            {
                case 21:
                    {
                        this.contacted = true;

                        // destroy current block
                        SimplePool.Spawn("EffectBreakViolet", this.transform.position, Quaternion.identity);

                        SimplePool.Spawn("BallAdd", this.transform.position, Quaternion.identity);

                        Board.Instance.DestroyBlock(this);

                        break;
                    }
            }
        }
    }


    /// <summary>
    /// Pops the counter to 1.3 scale and back over 0.2 seconds, then snaps it to 1 and releases the
    /// guard. Calls made while it runs are ignored.
    /// </summary>
    public void BubbleAnim()
    {
        if (this.textCount != null && !bubbleAnim)
        {
            bubbleAnim = true;
            Vector3[] scales = new Vector3[2] {new Vector3(1.3f, 1.3f, 1.3f), new Vector3(1f, 1f, 1f)};
            // Starts from scale 1 so the pop always begins at normal size.
            this.textCount.transform.localScale = scales[1];
            LeanTween.scale(this.textCount.gameObject, scales[0], 0.1f).setOnComplete(()=>
            {
                LeanTween.scale(this.textCount.gameObject, scales[1], 0.1f).setOnComplete(()=>
                {
                    this.textCount.gameObject.transform.localScale = scales[1];
                    bubbleAnim = false;
                });
            });
        }
    }
    /// <summary>
    /// Rocks the block about its z axis by +15, -30, +30 and -15 degrees over 0.24 seconds, which
    /// sums to zero. The final reset to identity removes any leftover angle.
    /// </summary>
    public void Shake()
    {
        float shakeAmt = 15.0f;
        float shakePeriodTime = 0.04f;

        LeanTween.rotateAroundLocal(gameObject, new Vector3(0, 0, 1), shakeAmt, shakePeriodTime).setOnComplete(() => {
            LeanTween.rotateAroundLocal(gameObject, new Vector3(0, 0, 1), -shakeAmt * 2, shakePeriodTime * 2).setOnComplete(() => {
                LeanTween.rotateAroundLocal(gameObject, new Vector3(0, 0, 1), shakeAmt * 2, shakePeriodTime * 2).setOnComplete(() => {
                    LeanTween.rotateAroundLocal(gameObject, new Vector3(0, 0, 1), -shakeAmt, shakePeriodTime).setOnComplete(() =>
                    {
						this.transform.localRotation = Quaternion.identity;
					});
                });
            });
        });
    }
}
