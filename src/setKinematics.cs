/*
 * Sits on each spawned piece: it holds the board cell the game assigns and freezes the piece when
 * it lands in its column on the bar or another piece. Clearing col lets pieces fall freely, and
 * two timed destroys remove them.
 */
using UnityEngine;

public class setKinematics : MonoBehaviour
{
    /// <summary>
    /// X is the board row and Y the column once addObj assigns them.
    /// </summary>
    public int X = -1;
    public int Y = -1;
    private Rigidbody rb;
    public bool col;
    // Start is called before the first frame update
    void Start()
    {
        col = true;
        rb = GetComponent<Rigidbody>();
    }

    // Update is called once per frame
    void Update()
    {  
    }

    void OnCollisionEnter(Collision collision)
    {
        if (col)
        {
            if (collision.gameObject
        .CompareTag("bar") || collision.gameObject.CompareTag("piece"))
            {
                // Only contact within 0.1 units in x, the same column, freezes the piece.
                if (Mathf.Abs(collision.transform.position.x - rb.transform.position.x) < 0.1f)
                {
                    rb.isKinematic = true;
                }
            }
        }
    }

    /// <summary>
    /// New Game uses this three-second delay while pieces fall; OnUndo uses the quarter-second one.
    /// </summary>
    public void destruction()
    {
        Destroy(gameObject, 3);
    }

    public void quickDestruction()
    {
        Destroy(gameObject, 0.25f);
    }
}
