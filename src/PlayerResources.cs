/*
 * Keeps the player's flower and crystal counts, which other code changes through the public
 * properties, and copies them into two UI texts every FixedUpdate. The win event fires only when
 * CheckForEnd is called while the flower count equals exactly 9, and it passes 0 to its listeners.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;

public class PlayerResources : Manager<PlayerResources>
{
    [SerializeField]
    public EndEvent onEnoughFlowers;

    public int numberOfFlowers { get; set; }
    public int numberOfCrystals { get; set; }

    private Text flowerText;
    private Text crystalText;

    private int numberOfFlowersToWin = 9;

    [System.Serializable]
    public class EndEvent : UnityEvent<int> { }

    // Start is called before the first frame update
    void Start()
    {
        numberOfFlowers = 0;
        numberOfCrystals = 0;

        // The two text paths below are looked up under the object named "UI", so that object and
        // both children must exist when Start runs.
        Transform _ui = GameObject.Find("UI").transform;
        flowerText = _ui.Find("PickupableBackground/FlowersText").GetComponent<Text>();
        crystalText = _ui.Find("PickupableBackground/CrystalsText").GetComponent<Text>();
    }

    void FixedUpdate()
    {
        UpdateResourceUI();
    }

    private void UpdateResourceUI()
    {
        flowerText.text = numberOfFlowers.ToString();
        crystalText.text = numberOfCrystals.ToString();
    }

    public void CheckForEnd()
    {
        // This is an exact match, so it must be called at the moment the count reaches 9.
        if (numberOfFlowers == numberOfFlowersToWin)
        {
            if (onEnoughFlowers != null)
            {
                onEnoughFlowers.Invoke(0);
            }
        }
    }
}
