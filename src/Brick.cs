/*
 * Holds one brick's grid coordinates, type, ID and state, together with the colours and effect
 * prefabs it uses. Board fills it through one of the two Create overloads. It shows selection,
 * hint and normal colours on its first material, and it can be removed with or without a particle
 * effect. In Update it animates a frame-by-frame drop to its stored Position, raising the static
 * BrickGround event on landing, and a grow-in scale animation.
 */
using UnityEngine;


public class Brick : MonoBehaviour
{
    // position values
    public int X { get; private set; } // Width
    public int Y { get; private set; } // Height
    public int Z { get; private set; } // Layer
    public int Type { get; private set; } // Brick type

    // ID
    public int ID { get; private set; }

    // match
    public bool isFree { get; private set; }

    // dead 
    public bool isDead { get; set; }

    public bool isSelected { get; private set; }

    public Vector3 Position { get; private set; }

    public bool Ground { get; private set; }

    // colors
    private Color32 normalcolor;
    private Color32 selectcolor;
    private Color32 hintcolor;

    // particle
    private Transform particles;
    private Transform SelectTransform;

    // select transform
    private Transform seltrans;
    /// <summary>
    /// The selection marker is spawned this far above the brick.
    /// </summary>
    private Vector3 SelUpOffset = new Vector3(0, 0.5f, 0);


    float downSpeed = 1;
    bool beginKill = false; 
    /// <summary>
    /// Current height of the drop; Update lowers it by downSpeed each frame.
    /// </summary>
    float UppY = 1;
    //events
    public delegate void BrickEvent();
    /// <summary>
    /// Static, so a landing by any Brick counts toward Board's grounded total.
    /// </summary>
    public static event BrickEvent BrickGround;

    bool goDown = false;
    bool growNow = false;

    /// <summary>
    /// Scale starts from here and grows by deltaTime each frame, so growing to 1 takes about 0.95
    /// s.
    /// </summary>
    float growUP = 0.05f;

    public Brick(int x, int y, int z, int t, GameObject go, int _id)
    {
        X = x;
        Y = y;
        Type = t;
        Z = z;

        ID = _id;
        isDead = false;


    }

    /// <summary>
    /// A brick built this way counts as dead, with ID 0, until Create fills it in.
    /// </summary>
    public Brick()
    {

        X = 0;
        Y = 0;
        Type = 0;
        Z = 0;
        ID = 0;
        Position = Vector3.zero;
        isDead = true;
    }

    /// <summary>
    /// Copies data, colours, prefabs and isDead from another brick; selection and ground state are
    /// not copied.
    /// </summary>
    public void Create(Brick br)
    {
        X = br.X;
        Y = br.Y;
        Type = br.Type;
        Z = br.Z;
        ID = br.ID;
        isDead = br.isDead;
        normalcolor = br.normalcolor;
        selectcolor = br.selectcolor;
        hintcolor = br.hintcolor;
        particles = br.particles;
        SelectTransform = br.SelectTransform;
        Position = br.Position;
    }

     
	   /// <summary>
	   /// col must hold the normal, selection and hint colours in that order. The method returns
	   /// this so the call can be chained after AddComponent.
	   /// </summary>
	   public Brick Create(int x, int y, int z, int t, int _id, Vector3 poz,
                                    Color32[] col, Transform particle, Transform selTrans)
    {
        X = x;
        Y = y;
        Type = t;
        Z = z;
        ID = _id;
        Position = poz;

        isDead = false;
        normalcolor = col[0];
        selectcolor = col[1];
        hintcolor = col[2];
        particles = particle;
        SelectTransform = selTrans;
	    return this;
    }

    public void PrintInfo(string header)
    {
        Debug.Log(string.Format("---------------{5}---------------\r\n " +
                                "X: {0}, " +
                                "Y: {1}, " +
                                "Z: {2}, " +
                                "Type: {3}, " +
                                "ID: {4}, " +
                                "Poz: {7} " +
                                "Dead: {6}" +
                                "\r\n----------------------------------",
                                X, Y, Z, Type, ID, header, isDead,Position));
    }


    /// <summary>
    /// Fast mode only sets the flag. Otherwise the brick is tinted and a marker in the selection
    /// colour is spawned above it.
    /// </summary>
    public void Select(bool fast)
    {
        isSelected = true;

        if (!fast)
        {
            MeshRenderer objm = GetComponent(typeof(MeshRenderer)) as MeshRenderer;

            objm.materials[0].color = selectcolor;

            seltrans = Instantiate(SelectTransform, transform.position + SelUpOffset, transform.rotation) as Transform;

            MeshRenderer t = seltrans.GetComponent<MeshRenderer>();

            t.materials[0].color = selectcolor;


        }
    }

    /// <summary>
    /// The marker is removed after 0.3 s.
    /// </summary>
    private void KillSelectTrans()
    {

        if (seltrans != null)
        {
            //Destroy with VFX
            Destroy(seltrans.gameObject, 0.3f);

        }
    }

    public void KillNow()
    {
        if (seltrans != null)
        {
            DestroyImmediate(seltrans.gameObject);
        }

        if (this.gameObject != null)
        {
            DestroyImmediate(this.gameObject);
        }
    }


    public void Restore()
    {

    }

    /// <summary>
    /// Fast mode only clears the flag, while the normal path also restores the colour and removes
    /// the marker.
    /// </summary>
    public void Deselect(float delay, bool fast)
    {
        isSelected = false;
        if (!fast)
        {
            MeshRenderer objm = GetComponent(typeof(MeshRenderer)) as MeshRenderer;
            objm.materials[0].color = normalcolor;

            KillSelectTrans();
        }
    }

    /// <summary>
    /// Dead bricks ignore hints, and switching a hint off goes through Deselect, which also clears
    /// any selection.
    /// </summary>
    public void Hint(bool yn)
    {
        if (isDead)
            return;

        if (yn == true)
        {
            MeshRenderer objm = GetComponent(typeof(MeshRenderer)) as MeshRenderer;
            objm.materials[0].color = hintcolor;
        }
        else
            Deselect(0, false);
    }
    /// <summary>
    /// isDead is set first so board checks see the brick as gone right away. The effect copy lasts
    /// 1 s, and the brick object is destroyed after 0.5 s, or at once in fast mode.
    /// </summary>
    public void Kill(bool fast)
    {
        isDead = true;

        if (!fast)
        {
            // play with VFX....
            Transform par = Instantiate(particles, transform.position, transform.rotation) as Transform;
            par.GetComponent<ParticleSystem>().Play();
            Destroy(par.gameObject, 1);
            Destroy(this.gameObject, 0.5f);

            KillSelectTrans();
        }
        else
        {
            Destroy(this.gameObject);
        }
    }

    public void Upp(float y)
    {
        UppY = y;
    }
    public void Down(float speed)
    {
        downSpeed = speed;

        goDown = true;

    }
    public void Grow()
    {
        transform.localScale = new Vector3(0.01f, 0.01f, 0.01f);

        growNow = true;
    }

    public void Hide()
    { }

    void Update()
    {
        if (goDown)
        {
            Vector3 pos;

            // The decrement sits inside the expression, so UppY itself falls by downSpeed each
            // frame, with no deltaTime: from 5 at speed 0.1 the brick reaches a resting y of 0 in
            // about 50 frames.
            pos = new Vector3(transform.position.x, UppY-=downSpeed, transform.position.z);
            if (pos.y > this.Position.y)
                transform.position = pos;
            else
            {
                // Once the next step would reach or pass the resting height, the brick snaps to
                // Position, is marked grounded and raises BrickGround.
                goDown = false;
                transform.position = Position;
                Ground = true;
                BrickGround();
            }


        }

        if (growNow)
        {
            growUP += Time.deltaTime;
            transform.localScale = new Vector3(growUP, growUP, growUP);

            // Growing stops once the scale reaches 1.
            if (transform.localScale.x >= 1)
                growNow = false;

        }
    }

}
