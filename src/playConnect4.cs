/*
 * Runs a two-player Connect Four game in Unity: a 6-by-7 string grid holds the rules state, while
 * physics pieces spawn above the chosen column and fall into place. Column input messages call
 * makeMove, which writes the lowest free cell, spawns a coloured piece and has addObj tag it with
 * that cell so OnUndo can remove it later. Update polls isWon and allFull every frame to drive the
 * banners, score and menu buttons. New Game releases every piece, drops the bar with physics and
 * then glides it back to initPos, and moves are refused until that sequence ends.
 */
using UnityEngine;
using UnityEngine.InputSystem;
using TMPro;
using System.Collections.Generic;
using System;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using UnityEngine.Events;

public class playConnect4 : MonoBehaviour
{
    /// <summary>
    /// Cell values of board; a cell equal to space is empty, and isWon and isFull compare cells
    /// against these three strings.
    /// </summary>
    string space = " ";
    string red = "R";
    string blue = "B";

    /// <summary>
    /// Either 0 or 1: 1 is red's move and 0 is blue's, flipped after each placed piece and after
    /// each undo.
    /// </summary>
    private int turn;
    /// <summary>
    /// Indexed [row, column] with row 0 at the top, so pieces fill from row numRow-1 upward and a
    /// column is full once row 0 is taken.
    /// </summary>
    private string[,] board;
    /// <summary>
    /// Spawn points for columns 1 to 7; makeMove instantiates a piece at the chosen one's position
    /// and physics drops it.
    /// </summary>
    public GameObject loc1;
    public GameObject loc2;
    public GameObject loc3;
    public GameObject loc4;
    public GameObject loc5;
    public GameObject loc6;
    public GameObject loc7;

    /// <summary>
    /// Physics body used by New Game: it falls under gravity, then Update carries it back to
    /// initPos, the position read in Start.
    /// </summary>
    public GameObject bar;

    public GameObject basePiece;

    /// <summary>
    /// Pieces placed this game, oldest first; OnUndo removes from the end and startAgain empties
    /// the list.
    /// </summary>
    private List<setKinematics> pieces;


    public Material redMat;
    public Material blueMat;

    public TextMeshProUGUI win;
    public TextMeshProUGUI whosturn;
    public TextMeshProUGUI tie;
    public TextMeshProUGUI pauseText;
    public TextMeshProUGUI score;

    int numRow = 6;
    int numCol = 7;

    private bool pause;
    /// <summary>
    /// moving is true while the bar falls after New Game, and moved while it travels back; both
    /// block the column keys.
    /// </summary>
    private bool moving;
    private bool moved;

    /// <summary>
    /// Set once the current win has been added to the score.
    /// </summary>
    private bool victory;

    public Button resumeButton;
    public Button quitting;
    public Button newGameButton;

    private Vector3 target;
    private Vector3 initPos;
    /// <summary>
    /// Units per second for the bar's return to initPos.
    /// </summary>
    private float speed = 1f;

    private float countDown;
    private int lastX;
    private int lastY;
    /// <summary>
    /// Running win counts across games; startAgain leaves them alone, only Start zeroes them.
    /// </summary>
    private int rScore;
    private int bScore;


    // Start is called before the first frame update
    void Start()
    {
        rScore = 0;
        bScore = 0;
        pieces = new List<setKinematics>();
        moving = false;
        moved = false;
        // Read before any New Game, so the bar's return trip has a fixed target.
        initPos = bar.GetComponent<Rigidbody>().transform.position;

        resumeButton.onClick.AddListener(()=> {resumeButtonPress();});
        quitting.onClick.AddListener(()=> {quitButt();});
        newGameButton.onClick.AddListener(()=> {newGameButtonPress();});
        // The board must exist before startAgain, whose clearBoard fills every cell with space.
        board = new string[numRow, numCol];
        startAgain();   
    }

    // Update is called once per frame
    void Update()
    {
        countDown -= Time.deltaTime;

        // Written every frame; when a win is found, the lines below overwrite it in the same
        // frame.
        setTurnText();
        if (isWon())
        {
            whosturn.text = "CONGRATULATIONS!";
            whosturn.color = new Color (0.83402157f, 0.84905660f, 0f, 1f);
            // The winning move has already flipped turn, so turn 0 means red (turn 1) just played:
            // red completes four, turn becomes 0, and red is credited.
            if (turn == 0)
            {
                win.text = "Red Player Wins!";
                win.color = Color.red;
                // victory is cleared in startAgain, or by OnUndo with the point, so each win adds
                // at most one point to the score.
                if (!victory)
                { 
                    rScore++;
                    victory = true;
                }
            }
            else
            {
                win.text = "Blue Player Wins!";
                win.color = Color.blue;
                if (!victory)
                {
                    
                    bScore++;
                    victory = true;
                } 
            }
            win.fontSize = 36;
            quitting.gameObject.SetActive(true);
            newGameButton.gameObject.SetActive(true);
        }
        else if (allFull())
        {
            tie.fontSize = 36;
            whosturn.text = "Better luck next time";
            whosturn.color = new Color (0.2830189f,0,0.2545085f,1);
            quitting.gameObject.SetActive(true);
            newGameButton.gameObject.SetActive(true);
        }

        if (pause)
        {
            resumeButton.gameObject.SetActive(true);
            quitting.gameObject.SetActive(true);
            newGameButton.gameObject.SetActive(true);
            pauseText.fontSize = 36;       
        }
        else if (!isWon() && !allFull())
        {
            resumeButton.gameObject.SetActive(false);
            quitting.gameObject.SetActive(false);
            newGameButton.gameObject.SetActive(false);
            pauseText.fontSize = 0;
        }
        // First New Game phase: gravity on and kinematic off let the bar fall. The rest check runs
        // only once the bar has left initPos, so its stillness in the first frame is not taken as
        // having landed.
        if (moving)
        {
            Debug.Log("moving");
            bar.GetComponent<Rigidbody>().useGravity = true;
            bar.GetComponent<Rigidbody>().isKinematic = false;
            if (bar.GetComponent<Rigidbody>().transform.position != initPos)
            {
                if (bar.GetComponent<Rigidbody>().velocity.magnitude == 0) 
                {
                    Debug.Log("??");
                    moving = false;
                    moved = true;
                    return;
                }
            }
        }
        else if (moved)
        {
            Debug.Log("moved");
            bar.GetComponent<Rigidbody>().transform.position = Vector3.MoveTowards(bar.GetComponent<Rigidbody>().transform.position, initPos, Time.deltaTime * speed);
            bar.GetComponent<Rigidbody>().useGravity = false;
            bar.GetComponent<Rigidbody>().isKinematic = true;
            if (bar.GetComponent<Rigidbody>().transform.position == initPos)
            {
                moved = false;
                Debug.Log("AKLDCLM");
            }
        }

    }

    /// <summary>
    /// Resets per-game state for Start and New Game. It empties pieces without destroying their
    /// objects, so New Game hands them to destruction first.
    /// </summary>
    void startAgain()
    {
        victory = false;
        while (pieces.Count > 0)
        {
            pieces.RemoveAt(0);
        }
        pauseText.fontSize = 0;
        win.fontSize = 0;
        tie.fontSize = 0;
        clearBoard();
        // Integer Random.Range excludes the upper bound, so the first player is 0 or 1.
        turn = UnityEngine.Random.Range(0,2);
        pause = false;
    }

    /// <summary>
    /// Toggles pause, so the same button both pauses and resumes.
    /// </summary>
    void resumeButtonPress()
    {
        if (pause)
        {
            pause = false;
        }
        else
        {
            pause = true;
        }
    }

    void quitButt()
    {
        Application.Quit();
    }

    /// <summary>
    /// Order matters: the loop reaches the old pieces through the list before startAgain empties
    /// it. Clearing col and all constraints stops them freezing on contact, so they fall with the
    /// bar and are destroyed three seconds later.
    /// </summary>
    void newGameButtonPress()
    {
        pause = false;
        for (int i = 0; i < pieces.Count; i++)
        {
            pieces[i].GetComponent<Rigidbody>().isKinematic = false;
            pieces[i].col = false;
            pieces[i].GetComponent<Rigidbody>().constraints = RigidbodyConstraints.None;
            pieces[i].destruction();
        }
        moving = true;
        startAgain();
    }

    /// <summary>
    /// Red is shown for turn 1, matching the colour makeMove gives that turn.
    /// </summary>
    void setTurnText()
    {
        if (turn == 1)
        {
            whosturn.text = "Red Players turn";
            whosturn.color = Color.red;
        }
        else
        {
            whosturn.text = "Blue Players turn";
            whosturn.color = Color.blue;
        }
        score.text = "R: " + rScore + " B: " + bScore;
    }

    void clearBoard() {
        for (int i = 0; i < numRow; i++) {
            for (int j = 0; j < numCol; j++) {
                board[i,j] = space;
            }
        }
    }

    /// <summary>
    /// Each column key places a piece and passes the turn only when the column has room, nobody has
    /// won, the game is not paused and New Game's bar is back in place. A full-board tie is handled
    /// by every column being full.
    /// </summary>
    void OnKey1(InputValue input) {
        if (!isFull(0) && !isWon() && !pause && !moving && !moved)
        {
            makeMove(0);
            turn = (turn+1) % 2;
        }
    }

    /// <summary>
    /// Same as OnKey1 for the second column; only the column index differs.
    /// </summary>
    void OnKey2(InputValue input) {
        if (!isFull(1) && !isWon() && !pause && !moving && !moved)
        {
            makeMove(1);
            turn = (turn+1) % 2;
        }
    }

    void OnKey3(InputValue input) {
        if (!isFull(2) && !isWon() && !pause && !moving && !moved)
        {
            makeMove(2);
            turn = (turn+1) % 2;
        }
    }

    void OnKey4(InputValue input) {
        if (!isFull(3) && !isWon() && !pause && !moving && !moved)
        {
            makeMove(3);
            turn = (turn+1) % 2;
        }
    }

    void OnKey5(InputValue input) {
        if (!isFull(4) && !isWon() && !pause && !moving && !moved)
        {
            makeMove(4);
            turn = (turn+1) % 2;
        }
    }

    void OnKey6(InputValue input) {
        if (!isFull(5) && !isWon() && !pause && !moving && !moved)
        {
            makeMove(5);
            turn = (turn+1) % 2;
        }
    }

    void OnKey7(InputValue input) {
        if (!isFull(6) && !isWon() && !pause && !moving && !moved)
        {
            makeMove(6);
            turn = (turn+1) % 2;
        }
    }

    /// <summary>
    /// Undo removes the most recent piece tracked in pieces and hands the turn back. Moves that were
    /// never added to pieces cannot be undone.
    /// </summary>
    void OnUndo(InputValue input) {
        Debug.Log("UNFOING");
        if (pieces.Count == 0)
        {
            return;
        }
        Debug.Log(pieces[pieces.Count-1].X + "," + pieces[pieces.Count-1].Y);
        // X and Y hold the piece's board row and column as set by addObj, so its cell is emptied
        // before the object goes a quarter second later.
        board[pieces[pieces.Count-1].X,pieces[pieces.Count-1].Y] = space;
        pieces[pieces.Count-1].quickDestruction();
        pieces.RemoveAt(pieces.Count-1);
        // Undoing the winning piece takes back its point and banner, so the next win is scored.
        if (victory)
        {
            // As in Update, turn 0 here means red made the winning move, since the turn is flipped
            // back only below.
            if (turn == 0)
            {
                rScore--;
            }
            else
            {
                bScore--;
            }
            victory = false;
            win.fontSize = 0;
        }
        // A board with a cell free again is no tie.
        tie.fontSize = 0;
        // Flipping back returns the move to the player whose piece was removed.
        turn = (turn+1) % 2;
    }

    /// <summary>
    /// Toggles pause from its own input action; Update shows or hides the menu from it each frame.
    /// </summary>
    void OnPause(InputValue input)
    {
        pause = !pause;
    }

    /// <summary>
    /// Switches between fullscreen and windowed mode.
    /// </summary>
    void OnEsc( InputValue input) {
        Screen.fullScreen = !Screen.fullScreen;
    }

    /// <summary>
    /// move is a 0-based column, 0 to 6; callers check isFull first, so the loop finds a free cell.
    /// The cell is filled at once, while the spawned piece reaches its slot later through physics.
    /// </summary>
    void makeMove(int move) {

        Vector3 location = new Vector3(0,0,0); 

        switch (move)
        {
            case 0:
                location = loc1.transform.position;
                break;
            case 1:
                location = loc2.transform.position;
                break;
            case 2:
                location = loc3.transform.position;
                break;
            case 3:
                location = loc4.transform.position;
                break;
            case 4:
                location = loc5.transform.position;
                break;
            case 5:
                location = loc6.transform.position;
                break;
            case 6:
                location = loc7.transform.position;
                break;
        }

        Quaternion rotation = new Quaternion(0,0,0,0);

        // Scans from the bottom row up and takes the first empty cell: in an empty column that is
        // row 5, and with two pieces already there it is row 3.
        for (int i = numRow - 1; i >= 0; i--)
        {
            if (board[i,move] == space)
            {
                if (turn == 1)
                {
                    board[i, move] = red;
                    var piece = Instantiate(basePiece, location, rotation);
                    piece.gameObject.GetComponent<Renderer>().material = redMat;
                    addObj(i,move);
                    return;
                }
                else
                {
                    board[i, move] = blue;
                    var piece = Instantiate(basePiece, location, rotation);
                    piece.gameObject.GetComponent<Renderer>().material = blueMat;
                    addObj(i,move);
                    return;
                }
            }
        }

    }

    private void addObj(int x, int y)
    {
        Debug.Log("ADDING: " + x + ", " + y);
        // The new piece is found by searching the scene, because Instantiate's result is not
        // passed in. A piece counts as new while X and Y are still -1.
        setKinematics[] obj = GameObject.FindObjectsOfType<setKinematics>();
        Debug.Log("size: " + obj.Length);
        // The loop does not stop at the first match, so every piece still at -1,-1 is given this
        // cell and added.
        for (int i = 0; i < obj.Length; i++)
        {
            Debug.Log("Checking: " + obj[i].X + ", " + obj[i].Y);
            // -1 in both marks a piece not yet given a cell; 0,0 is a real cell, the top of column 1.
            if (obj[i].X == -1 && obj[i].Y == -1)
            {
                Debug.Log("Succ");
                obj[i].X = x;
                obj[i].Y = y;
                pieces.Add(obj[i]);
                Debug.Log(pieces[pieces.Count-1].X + ", " + pieces[pieces.Count-1].Y);
            }
        }
    }

    /// <summary>
    /// True only when each column's top cell is filled, which means all 42 cells hold pieces since
    /// columns fill from the bottom.
    /// </summary>
    bool allFull()
    {
        for (int i = 0; i < numCol; i++)
        {
            if (!isFull(i))
            {
                return false;
            }
        }
        return true;
    }

    /// <summary>
    /// A column is full once its top cell, row 0, holds R or B; the cells below fill first.
    /// </summary>
    bool isFull(int move)
    {
        if (board[0,move] == red || board[0,move] == blue)
        {
            return true;
        }
        return false;
    }

    /// <summary>
    /// Treats each cell as the start of four lines: down, right, down-right and up-right. Bounds
    /// keep indexes inside the grid: i below 3 lets i+3 reach row 5, j below 4 lets j+3 reach
    /// column 6, and i above 2 lets i-3 reach row 0. Lines starting on an empty cell are skipped,
    /// so four spaces never count, and which player won is read from turn.
    /// </summary>
    bool isWon()
    {
        for (int i = 0; i < numRow; i++)
        {
            for (int j = 0; j < numCol; j++)
            {
                if (i < numRow - 3)
                {
                    if (board[i,j] != space && board[i,j] == board[i+1,j] && board[i+1,j] == board[i+2,j] && board[i+2,j]  == board[i+3,j])
                    {
                        return true;
                    }
                }
                if (j < numCol - 3)
                {
                    if (board[i,j] != space && board[i,j] == board[i,j+1] && board[i,j+1] == board[i,j+2] && board[i,j+2]  == board[i,j+3])
                    {
                        return true;
                    }
                }
                if (i < numRow - 3 && j < numCol - 3)
                {
                    if (board[i,j] != space && board[i,j] == board[i+1,j+1] && board[i+1,j+1] == board[i+2,j+2] && board[i+2,j+2] == board[i+3,j+3])
                    {
                        return true;
                    }
                }
                // Up-right diagonal: starting at row 3, column 0, it compares cells (2,1), (1,2)
                // and (0,3).
                if (i > 2 && j < numCol - 3)
                {
                    if (board[i,j] != space && board[i,j] == board[i-1,j+1] && board[i-1,j+1] == board[i-2,j+2] && board[i-2,j+2] == board[i-3,j+3])
                    {
                        return true;
                    }
                }
            }
        }

        return false;
    }
}
