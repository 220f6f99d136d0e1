/*
 * Buffers two players' button states from UI events and turns them into Player calls each frame.
 * Direction flags become MoveRight, MoveLeft or Halt. A held shoot flag calls Reload every frame,
 * while the press and release events call Shoot and Release at once.
 */
using UnityEngine;

public class TouchController : MonoBehaviour {

    public static TouchController Instance;

    private struct PlayerInput
    { 
        public bool right;
        public bool left;
        public bool shoot;
    }

    private PlayerInput[] playerInputs;

    [SerializeField]
    private Player[] players;

    void OnEnable()
    {
        Instance = this;
        // Sized for two, so players needs at least two entries and event indices must be 0 or 1.
        playerInputs = new PlayerInput[2];
    }
    void Update()
    {
        for (int i = 0; i < playerInputs.Length; i++)
        {
            if (playerInputs[i].right)
            {
                players[i].MoveRight();
            }
            if (playerInputs[i].left)
            {
                // With both directions held, left is written last and wins.
                players[i].MoveLeft();
            }
            if (playerInputs[i].shoot)
            {
                players[i].Reload();
            }
            if (!IsMoving(i))
            {
                players[i].Halt();
            }
        }
    }

    private bool IsMoving(int player)
    {
        if (!playerInputs[player].right && !playerInputs[player].left)
        {
            return false;
        }else
            return true;
    }

    public void OnRightDown(int player)
    {
        playerInputs[player].right = true;
    }
    public void OnRightUp(int player)
    {
        playerInputs[player].right = false;
    }

    public void OnLeftDown(int player)
    {
        playerInputs[player].left = true;
    }
    public void OnLeftUp(int player)
    {
        playerInputs[player].left = false;
    }

    public void OnShootDown(int player)
    {
        // Shoot fires on the press itself. The Reload calls in Update matter only on a later
        // press, once Release has emptied the player.
        playerInputs[player].shoot = true;
        players[player].Shoot(playerInputs[player].right, playerInputs[player].left);
    }

    public void OnShootUp(int player)
    {
        playerInputs[player].shoot = false;
        players[player].Release();
    }
    
}
