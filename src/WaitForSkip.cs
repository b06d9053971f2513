using UnityEngine;
using Rewired;
using UnityEngine.UI;
using UnityEngine.Events;
public class WaitForSkip : MonoBehaviour
{
    public UnityEvent ToDo;
    // Update is called once per frame
    void Update()
    {
        foreach (Player player in ReInput.players.GetPlayers())
        {
            if (player.GetButtonDown("Smash"))
            {
                ToDo.Invoke();
                // Disabling stops further checks; re-enabling the component arms it again.
                this.enabled = false;
                break;
            }
        }
    }
}
