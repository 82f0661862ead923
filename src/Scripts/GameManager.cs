/*
 * Holds the shared match state: a countdown timer, the winner and final message, the fixed machine
 * recipes, and the resource lists each mecha level asks for. Awake keeps the first instance,
 * builds the recipes and starts the match, and Update counts the timer down and ends in a draw at
 * zero. GameOver, Pause and RestartGame switch player input on and off through the sibling
 * GamePadSettings, and GameOver reports results through PlayersVictory.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using ControlFreak2;

public class GameManager : MonoBehaviour
{
    public static GameManager instance;
    public Sprite[] upgrades;
    private List<MachineRecipe> StdMachineRecipes;
    private List<ResourceType> simpleResourceList;
    private List<ResourceType> complexResourceList;

    public bool GameRunning { get; private set; }
    private float GameTime = 120.0f;
    public bool GameFinished { get; private set; }
    private string LastMessage;
    private int winnerID;
    private GamePadSettings _GPS;
    private PlayersVictory _PV;

    private void Awake()
    {
        // A second manager destroys its own GameObject, so instance keeps pointing at the first
        // one.
        if (instance != null)
            Destroy(this.gameObject);
        else
        {
            _GPS = GetComponent<GamePadSettings>();
            _PV = GetComponent<PlayersVictory>();

            instance = this;
            this.StdMachineRecipes = new List<MachineRecipe>();
            // Recipe order matters: GetMachineRecipe reads Forge, Cauldron and MagicCircle at
            // indices 0, 1 and 2.
            this.StdMachineRecipes.Add(new MachineRecipe(MachineType.Forge, ResourceType.Iron, ResourceType.IronGear,15));
            this.StdMachineRecipes.Add(new MachineRecipe(MachineType.Cauldron, ResourceType.Crystal, ResourceType.ImprovedCrystal,10));
            this.StdMachineRecipes.Add(new MachineRecipe(MachineType.MagicCircle, ResourceType.Stone, ResourceType.EnchantedStone, 10));

            StartGame();
        }
    }

    public Sprite GetUpgradeSprite(ResourceType resource)
    {
        // Raw resources map to sprites 3 to 5 and upgraded ones to 0 to 2; any other type falls
        // back to sprite 0.
        switch (resource)
        {
            case ResourceType.Crystal:
                return upgrades[3];

            case ResourceType.Iron:
                return upgrades[4];

            case ResourceType.Stone:
                return upgrades[5];

            case ResourceType.ImprovedCrystal:
                return upgrades[0];

            case ResourceType.IronGear:
                return upgrades[1];

            case ResourceType.EnchantedStone:
                return upgrades[2];
        }
        return upgrades[0];
    }

    private void Update()
    {
        if (GameRunning)
        {
            GameTime -= Time.deltaTime;

            // Clamps the clock to zero and passes winner 0, which GameOver treats as a timeout
            // draw.
            if (GameTime <= 0.0f)
            {
                GameTime = 0;
                GameOver(0);
            }
        }
    }

    public void GameOver(int winner)
    {
        winnerID = winner;

        if (winnerID != 0)
        {
            // For example, winner 2 gives the message "#2 wins".
            LastMessage = String.Format("#{0} wins", winner);
            _PV.Victory(winnerID);
        }
        else
        {
            LastMessage = "Time's Over";
            _PV.Draw();
        }

        this.GameRunning = false;
        this.GameFinished = true;
        // GameFinished is already true here, so Pause takes its finished branch and stops all
        // players.
        this.Pause(false);
    }

    public int GetWinnerID()
    {
        return winnerID;
    }

    public string GetLastMSG()
    {
        return this.LastMessage;
    }

    public void RestartGame(int time)
    {
        // Unlike StartGame, this also sets the clock and re-enables every player's input.
        this.GameTime = time;
        this.GameRunning = true;
        this.GameFinished = false;
        this.winnerID = 0;
        this.LastMessage = "";
        _GPS.RestartPlayers();
    }

    public void Pause(bool value)
    {
        // Once the match is finished, input stays stopped whatever value is passed.
        if (!GameFinished)
        {
            if (value)
            {
                GameRunning = true;
                _GPS.RestartPlayers();
            }
            else
            {
                GameRunning = false;
                _GPS.StopPlayers();
            }
        }
        else
        {
            GameRunning = false;
            _GPS.StopPlayers();
        }
    }

    public int GetRemainingMinutes()
    {
        // The cast applies before the division: 125.7 seconds gives 125 / 60 = 2 minutes, and
        // GetRemainingSeconds gives 125 % 60 = 5.
        return (int)GameTime / 60;
    }

    public int GetRemainingSeconds()
    {
        return (int)GameTime % 60;
    }

    public MachineRecipe GetMachineRecipe(MachineType type)
    {
        switch (type)
        {
            case MachineType.Forge:
                return StdMachineRecipes[0];
            case MachineType.Cauldron:
                return StdMachineRecipes[1];
            case MachineType.MagicCircle:
                return StdMachineRecipes[2];
        }

        return StdMachineRecipes[0];
    }

    /// <summary>
    /// Returns a new behaviour on each call, so every machine keeps its own state.
    /// </summary>
    public IMachineBehaviour GetMachineInterface(MachineType type)
    {
        switch (type)
        {
            case MachineType.Forge:
                return new IForge();
            case MachineType.Cauldron:
                return new ICauldron();
            case MachineType.MagicCircle:
                return new IMagicCircle();
        }

        return new IForge();
    }

    //level 2 es nivel final

    public List<ResourceType> GetMechaRequest(int level)
    {
        // Levels 1 and 2 ask for the same upgraded items; any other level yields an empty list.
        List<ResourceType> list = new List<ResourceType>();
        switch (level)
        {
            case 0:
                list.Add(ResourceType.Stone);
                list.Add(ResourceType.Iron);
                list.Add(ResourceType.Crystal);
                break;
            case 1:
                list.Add(ResourceType.EnchantedStone);
                list.Add(ResourceType.ImprovedCrystal);
                list.Add(ResourceType.IronGear);
                break;
            case 2:
                list.Add(ResourceType.EnchantedStone);
                list.Add(ResourceType.ImprovedCrystal);
                list.Add(ResourceType.IronGear);
                break;
        }
        return list;
    }

    public ResourceType GetRandomType(int level)
    {
        // The integer Range excludes its maximum, so this picks index 0, 1 or 2 of the level's
        // three items.
        return GetMechaRequest(level)[UnityEngine.Random.Range(0, 3)];
    }


    public void StartGame()
    {
        // Leaves GameTime untouched, so the start made from Awake runs the 120-second default.
        this.GameRunning = true;
        this.GameFinished = false;
        this.winnerID = 0;
        this.LastMessage = "";
    }
}
