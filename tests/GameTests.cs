/*
 * Plays the example's scenes by sending text commands (click, wait, press, axis) to Example.Do,
 * then reads scene objects by name to check the outcome. Each test begins with Example.Start and
 * usually reaches a running match through Game. From there, small helpers place a player, hand it
 * a resource, and carry that resource to a machine, a mecha or the floor. Scene state is global
 * (Engine.sceneName, GameManager.instance, GamePadSettings.instance), so the tests run one at a
 * time.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

// Each test plays the example's scenes with the commands a user types.
public class GameTests
{
    /// <summary>
    /// Every command must return the empty string. Any other result fails the test with that text
    /// shown, and the remaining lines are not run.
    /// </summary>
    static void Do(params string[] lines)
    {
        foreach (string line in lines)
            Assert.Equal("", Example.Do(line));
    }

    /// <summary>
    /// GameObject.Find returns null when no active object has the name, so asking for a missing or
    /// hidden object here throws instead of failing an assertion.
    /// </summary>
    static T Find<T>(string name) => GameObject.Find(name).GetComponent<T>();
    /// <summary>
    /// Looks only at direct children of the named object; First throws when none has that name.
    /// </summary>
    static Transform Child(string parent, string name) => GameObject.Find(parent).transform.Cast<Transform>().First(c => c.name == name);
    /// <summary>
    /// Relies on that same null from GameObject.Find, so a hidden panel counts as not shown.
    /// </summary>
    static bool Shown(string name) => GameObject.Find(name) != null;
    static Vector3 At(string name) => GameObject.Find(name).transform.position;
    /// <summary>
    /// Reads a named parameter of the character's Animator, "state" unless another is given; tests
    /// compare it with small numeric codes and with velocity values.
    /// </summary>
    static float Animation(string character, string parameter = "state") => Find<Animator>(character).parameters[parameter];
    /// <summary>
    /// The commentator's text is the empty string when nobody is speaking, as the carrot test
    /// checks.
    /// </summary>
    static string Said() => Find<Text>("Commentator").text;

    // Menu, then Game, past its 3 s countdown.
    static void Game()
    {
        // The extra 0.1 s past the countdown matters: at 2.9 s the players still ignore the
        // sticks.
        Example.Start();
        Do("click Menu ChangeScene Game", "wait 3.1");
    }

    static void Stand(int player, float x, float z, float facingZ)
    {
        // The player's root transform is moved directly; Belle follows Player1, as the stick test
        // shows by comparing their x.
        Transform t = GameObject.Find("Player" + player).transform;
        t.position = new Vector3(x, 0, z);
        // facingZ only picks a direction along z and must be non-zero; callers pass 1 or -1.
        t.rotation = Quaternion.LookRotation(new Vector3(0, 0, facingZ), Vector3.up);
        // The short wait lets the game run with the new pose before the next command acts on it.
        Do("wait 0.05");
    }

    /// <summary>
    /// The same button picks up, drops on the floor or belt, loads a machine or mecha, takes a
    /// resource back out and uses a carrot, depending on where the player stands and what it holds.
    /// </summary>
    static void Pick(int player) => Do("press Joystick" + player + "Button1");

    // A resource from the belt's prefabs, made at the player's hands on the floor and picked up.
    static Resource Give(int player, ResourceType type)
    {
        // Player 1 stands at (-3, 2) and player 2 at (3, 2), both facing +z; Drop uses the same
        // spots.
        Stand(player, player == 1 ? -3 : 3, 2, 1);
        GameObject[] prefabs = Find<MaterialsTable>("MaterialsTable").resources;
        // A type with no matching prefab falls back to the first prefab, and the type is
        // overwritten next, so any ResourceType can be handed out.
        GameObject prefab = prefabs.FirstOrDefault(p => p.GetComponent<Resource>().type == type) ?? prefabs[0];
        Resource resource = Object.Instantiate(prefab, Child("Player" + player, "Hands").position, Quaternion.identity).GetComponent<Resource>();
        resource.type = type;
        Do("wait 0.05");
        Pick(player);
        // The loading flag on the Hands' PlayerObjects is what the tests read as holding
        // something, so a Give that picked nothing fails here.
        Assert.True(Child("Player" + player, "Hands").GetComponent<PlayerObjects>().loading);
        return resource;
    }

    // Just above a machine or a mecha, facing it.
    static Machine StandAt(string target, int player = 1)
    {
        // For a target at z = 0 the player ends up at z = 1.3, level with it in x and facing -z.
        Stand(player, At(target).x, At(target).z + 1.3f, -1);
        // Callers aiming at a mecha ignore this result.
        return Find<Machine>(target);
    }

    static Resource PutIn(int player, string target, ResourceType type)
    {
        Resource resource = Give(player, type);
        StandAt(target, player);
        // If the target refuses the resource, the player keeps holding it.
        Pick(player);
        return resource;
    }

    static void Drop(int player)
    {
        // Back at the Give spot, a press with full hands puts the item down, clearing the hands
        // before the next PutIn.
        Stand(player, player == 1 ? -3 : 3, 2, 1);
        Pick(player);
    }

    [Fact]
    public void MachinesTakeTheRecipesThatGameManagerHandsOut()
    {
        Game();
        // The forge's 15 is met in the forge test as fifteen hammer blows.
        MachineRecipe forge = GameManager.instance.GetMachineRecipe(MachineType.Forge);
        Assert.Equal((MachineType.Forge, ResourceType.Iron, ResourceType.IronGear, 15f), (forge.requiredMachine, forge.inputResource, forge.outputResource, forge.procesingTime));
        MachineRecipe cauldron = GameManager.instance.GetMachineRecipe(MachineType.Cauldron);
        Assert.Equal((ResourceType.Crystal, ResourceType.ImprovedCrystal, 10f), (cauldron.inputResource, cauldron.outputResource, cauldron.procesingTime));
        MachineRecipe circle = GameManager.instance.GetMachineRecipe(MachineType.MagicCircle);
        Assert.True(circle.IsValidInput(ResourceType.Stone) && !circle.IsValidInput(ResourceType.Iron));
        Assert.Equal(ResourceType.EnchantedStone, circle.outputResource);

        Machine machine = Find<Machine>("Forge");
        Assert.Same(forge, machine.recipe);
        // A machine that already has a recipe keeps it, so this second ConfigRecipe leaves it
        // unchanged.
        machine.ConfigRecipe(cauldron);
        Assert.Same(forge, machine.recipe);
    }

    [Fact]
    public void MenuLeadsThroughIntroToARunningTimer()
    {
        Example.Start();
        // About 5 s of intro leaves about 5 s in Game. The clock counts from the scene's start,
        // countdown included, so 120 − 5 = 115 s reads 01:55.
        Do("click Menu ChangeScene Intro", "wait 10");
        Assert.Equal("Game", Engine.sceneName);
        Assert.Equal("01:55", Find<Text>("Timer").text);
    }

    [Fact]
    public void MenuShowsAndHidesItsPanels()
    {
        Example.Start();
        Do("click Menu ShowCredits true");
        Assert.True(Shown("Credits"));
        Do("click Menu ShowCredits false", "click Menu ShowPJ");
        Assert.False(Shown("Credits"));
        Assert.True(Shown("Characters"));
    }

    [Fact]
    public void IntroGoesToGameAfterItsDelayOrAtAKey()
    {
        Example.Start();
        // The intro's delay ends between 4.9 s and 5.1 s.
        Do("click Menu ChangeScene Intro", "wait 4.9");
        Assert.Equal("Intro", Engine.sceneName);
        Do("wait 0.2");
        Assert.Equal("Game", Engine.sceneName);

        Example.Start();
        // A press by player 2 ends the intro early.
        Do("click Menu ChangeScene Intro", "wait 1", "press Joystick2Button1");
        Assert.Equal("Game", Engine.sceneName);
    }

    [Fact]
    public void MatchStartsAfterTheCountdown()
    {
        Example.Start();
        // cfJ00 is player 1's horizontal axis; held from the start, it does nothing during the
        // countdown.
        Do("click Menu ChangeScene Game", "axis cfJ00 1", "wait 2.9");
        Assert.Equal(-3, At("Player1").x);
        Assert.True(Shown("Countdown"));
        Assert.False(Find<AudioSource>("StartVoice").isPlaying);
        Do("wait 0.5");
        Assert.False(Shown("Countdown"));
        Assert.True(Find<AudioSource>("StartVoice").isPlaying);
        Assert.True(At("Player1").x > -3);
        // Time since the scene loaded is 2.9 + 0.5 + 26.6 = 30 s, and 120 − 30 = 90 s reads 01:30.
        Do("axis cfJ00 0", "wait 26.6");
        Assert.Equal("01:30", Find<Text>("Timer").text);
    }

    [Fact]
    public void TimeOverIsADraw()
    {
        Game();
        // 3.1 + 117 = 120.1 s runs past the full match with nobody winning.
        Do("wait 117");
        Assert.Equal("Time's Over", Find<Text>("Timer").text);
        // On a draw both characters show 6; ThirdLevelWins shows the loser's 6 beside the winner's
        // 5.
        Assert.Equal((6f, 6f), (Animation("Belle"), Animation("Tamarys")));
        // After time over the sticks no longer move anyone, and the results screen appears between
        // 3.8 s and 4.1 s later.
        Do("axis cfJ00 1", "axis cfJ11 1", "wait 3.8");
        Assert.Equal((-3f, 1f), (At("Player1").x, At("Player2").z));
        Assert.False(Shown("ResultsScreen"));
        Do("wait 0.3");
        Assert.Equal("DrawBackground", Find<Image>("Background").sprite.name);
        Assert.Equal(("BelleLoses", "TamarysLoses"), (Find<Image>("Player1Result").sprite.name, Find<Image>("Player2Result").sprite.name));
        // RestartGame takes the match length in seconds, so 120 − 0.5 s reads 01:59, and it leaves
        // no player stopped.
        Do("click GameManager RestartGame 120", "wait 0.5");
        Assert.Equal("01:59", Find<Text>("Timer").text);
        Assert.DoesNotContain(true, GamePadSettings.instance.stopPlayer);
    }

    [Fact]
    public void ResultsPlayAgainOrGoBackToMenu()
    {
        Game();
        // 3.1 + 121.1 s is past the match end plus the roughly 4 s before the results screen.
        Do("wait 121.1");
        Assert.True(Shown("ResultsScreen"));
        GameManager old = GameManager.instance;
        // ReloadGame starts a fresh Game scene: the countdown runs again, and GameManager.instance
        // must point at the new scene's object.
        Do("click Results ReloadGame");
        Assert.True(Shown("Countdown"));
        Assert.False(Shown("ResultsScreen"));
        Assert.NotSame(old, GameManager.instance);
        Assert.Same(Find<GameManager>("GameManager"), GameManager.instance);
        Do("wait 1");
        Assert.Equal("01:59", Find<Text>("Timer").text);
        Do("click Results BackToMenu");
        Assert.Equal("Menu", Engine.sceneName);
    }

    [Fact]
    public void PauseHoldsTimerAndPlayersUntilTheGameIsOver()
    {
        Game();
        // Pause false holds the match and Pause true releases it, as the asserts below show.
        Do("click GameManager Pause false", "axis cfJ00 1");
        int seconds = GameManager.instance.GetRemainingSeconds();
        Do("wait 2");
        Assert.Equal(seconds, GameManager.instance.GetRemainingSeconds());
        Assert.Equal(-3, At("Player1").x);
        Do("click GameManager Pause true", "wait 2");
        // Once released, player 1 covers more than 6 units in 2 s, and the clock loses exactly
        // those 2 s.
        Assert.True(At("Player1").x > 3);
        Assert.Equal(seconds - 2, GameManager.instance.GetRemainingSeconds());
        // After GameOver, Pause true restarts nothing: GameRunning stays false and player 2
        // ignores cfJ10.
        Do("click GameManager GameOver 0", "click GameManager Pause true", "axis cfJ00 -1", "axis cfJ10 1", "wait 1");
        Assert.False(GameManager.instance.GameRunning);
        Assert.Equal(3, At("Player2").x);
    }

    [Fact]
    public void SticksMoveEachPlayerFacingTheWayItGoes()
    {
        Game();
        Do("axis cfJ00 1", "wait 0.5");
        Assert.Equal(1, Animation("Belle"));
        Do("axis cfJ00 0", "wait 0.1");
        // Half a second at full right moves player 1 about 2 units, from x = -3 to about -1.
        // Player 2 stays at its start, (3, 1).
        Assert.InRange(At("Player1").x, -1.1f, -0.9f);
        Assert.Equal((3f, 1f), (At("Player2").x, At("Player2").z));
        Assert.Equal(3, Animation("Belle"));
        // The velocity parameters keep the last direction of travel, (1, 0) for +x, after the
        // stick is released.
        Assert.Equal(1f, Animation("Belle", "Velocity X"), 3);
        Assert.Equal(0f, Animation("Belle", "Velocity Y"), 3);
        Assert.Equal(At("Player1").x, At("Belle").x);

        // cfJ11 is player 2's vertical axis; a positive value moves it toward -z.
        Do("axis cfJ11 1", "wait 0.5", "axis cfJ11 0", "wait 0.1");
        Assert.Equal(0, Animation("Tamarys"));
        Assert.True(At("Player2").z < -0.8f);
        Do("axis cfJ10 -1", "wait 0.2", "axis cfJ10 0", "wait 0.1");
        Assert.Equal(4, Animation("Tamarys"));
        Do("axis cfJ11 -1", "wait 0.2", "axis cfJ11 0", "wait 0.1");
        Assert.Equal(2, Animation("Tamarys"));

        GamePadSettings pads = Find<GamePadSettings>("GameManager");
        // StopPlayer and RestartPlayer take a 0-based index, so 0 is player 1.
        pads.StopPlayer(0);
        Do("axis cfJ00 1", "wait 0.5");
        Assert.InRange(At("Player1").x, -1.1f, -0.9f);
        pads.RestartPlayer(0);
        Do("wait 0.5");
        Assert.True(At("Player1").x > 0.5f);
    }

    [Fact]
    public void BeltBringsRandomMaterialsAndRemovesThemAtItsEnd()
    {
        Game();
        Transform belt = GameObject.Find("MaterialsTable").transform;
        Transform first = belt.Cast<Transform>().First();
        int count = belt.Cast<Transform>().Count();
        // Steps single frames until the belt gains a child, so the newest item is checked just
        // after it appears near x = -8.
        while (belt.Cast<Transform>().Count() == count)
            Engine.Frame();
        Transform newest = belt.Cast<Transform>().Last();
        Assert.InRange(newest.position.x, -8f, -7.9f);
        // Instantiate names a copy after its prefab plus "(Clone)", so the new item must come from
        // one of the belt's prefabs.
        string[] names = Find<MaterialsTable>("MaterialsTable").resources.Select(r => r.name + "(Clone)").ToArray();
        Assert.Contains(newest.name, names);
        float x = first.position.x;
        Do("wait 1.95");
        // 3.9 units in 1.95 s means the belt carries items at 2 units per second.
        Assert.Equal(x + 3.9f, first.position.x, 1);
        // A new item arrives about 2 s after the previous one, and none is removed in between.
        Assert.Equal(count + 1, belt.Cast<Transform>().Count());
        Do("wait 0.1");
        Assert.Equal(count + 2, belt.Cast<Transform>().Count());
        Do("wait 3");
        // Unity's == reports a destroyed object as null; items that pass x = 8 are removed.
        Assert.True(first == null);
        Assert.True(belt.Cast<Transform>().All(c => c.position.x <= 8));
    }

    [Fact]
    public void PlayersCarryBetweenBeltFloorAndMachines()
    {
        Game();
        Transform belt = GameObject.Find("MaterialsTable").transform;
        Stand(1, -3, 4, 1);
        // Frames run until a belt item is within 0.2 of the player's x = -3.
        while (!belt.Cast<Transform>().Any(c => System.Math.Abs(c.position.x + 3) < 0.2f))
            Engine.Frame();
        Transform item = belt.Cast<Transform>().First(c => System.Math.Abs(c.position.x + 3) < 0.2f);
        Pick(1);
        Assert.True(item.parent == null);
        Do("axis cfJ00 -1", "wait 0.25", "axis cfJ00 0", "wait 0.3");
        // A carried item tracks the HoldPoint child while the player moves.
        Assert.Equal(Child("Player1", "HoldPoint").position, item.position);

        Stand(1, -3, 4, 1);
        Pick(1);
        // Pressed at the belt again, the item goes back under the belt and travels on with it.
        Assert.Same(belt, item.parent);
        Do("wait 0.1");
        Assert.True(item.position.x > -3);
        Pick(1);
        Stand(1, -3, 2, 1);
        Pick(1);
        Assert.True(item.parent == null);
        // On the floor the item has no parent, and its collider is solid, not a trigger.
        Assert.False(item.GetComponent<Collider>().isTrigger);
        Do("axis cfJ01 1", "wait 0.5", "axis cfJ01 0");
        // The dropped item is still at x = -3, z = 2.8 after player 1 moves on cfJ01, so loose
        // items are not carried along.
        Assert.Equal((-3f, 2.8f), (item.position.x, item.position.z));

        Drop(1);
        Machine cauldron = StandAt("Cauldron");
        // Loading sets the resource's machine and moves it to the machine's position; the cauldron
        // accepts this belt item whatever its type.
        Pick(1);
        Assert.Same(cauldron, item.GetComponent<Resource>().machine);
        Assert.Equal(At("Cauldron"), item.position);
        Pick(1);
        // Taking it out clears both links at once, and by 0.5 s later the item is back at the hold
        // point.
        Assert.True(cauldron.currentResource == null && item.GetComponent<Resource>().machine == null);
        Do("wait 0.5");
        Assert.Equal(Child("Player1", "HoldPoint").position, item.position);
        Stand(1, -3, 2, 1);
        // Walking away from the machine clears hasOperator.
        Assert.False(cauldron.hasOperator);
    }

    [Fact]
    public void ForgeTurnsIronIntoAGearAfterFifteenBlows()
    {
        Game();
        Resource iron = PutIn(1, "Forge", ResourceType.Iron);
        Machine forge = Find<Machine>("Forge");
        Do("press Joystick1Button2", "wait 0.05");
        // Each Button2 press with empty hands is one blow worth 1/15 of the bar. It also moves the
        // hammer and plays the forge's sound.
        Assert.Equal(1f / 15, forge.progressBar.fillAmount, 3);
        Assert.True(Child("Forge", "Hammer").localScale.x > 0);
        Assert.True(forge.GetComponent<AudioSource>().isPlaying);
        // 1 + 13 = 14 blows still leave iron; the fifteenth turns it into a gear and swaps its
        // sprite.
        for (int i = 0; i < 13; i++)
            Do("press Joystick1Button2", "wait 0.05");
        Assert.Equal(ResourceType.Iron, iron.type);
        Do("press Joystick1Button2", "wait 0.05");
        Assert.Equal(ResourceType.IronGear, iron.type);
        Assert.Equal("IronGear", iron.sprite.sprite.name);
    }

    [Fact]
    public void CauldronImprovesCrystalAndDamagesItEarlyOrLate()
    {
        Game();
        Resource crystal = PutIn(1, "Cauldron", ResourceType.Crystal);
        Machine cauldron = Find<Machine>("Cauldron");
        Do("wait 5");
        // Halfway through the cauldron's 10 s, the bar is near 0.5 and the bubbling volume sits
        // between 0.5 and 0.6.
        Assert.Equal(0.5f, cauldron.progressBar.fillAmount, 1);
        AudioSource bubbling = cauldron.GetComponent<AudioSource>();
        Assert.InRange(bubbling.volume, 0.5f, 0.6f);
        // At 10.2 s the crystal is improved. Taken out at 12.2 s it is undamaged, and the volume
        // falls afterwards.
        Do("wait 5.2");
        Assert.Equal(("ImprovedCrystal", 0.6f), (crystal.sprite.sprite.name, bubbling.volume));
        Do("wait 2");
        Pick(1);
        Assert.Equal((ResourceType.ImprovedCrystal, false), (crystal.type, crystal.IsDamaged));
        Do("wait 1");
        Assert.InRange(bubbling.volume, 0.1f, 0.3f);

        Drop(1);
        Resource late = PutIn(1, "Cauldron", ResourceType.Crystal);
        // Left in for 15.1 s, the crystal is improved but damaged, so damage sets in somewhere
        // between 12.2 s and 15.1 s.
        Do("wait 15.1");
        Assert.Equal((ResourceType.ImprovedCrystal, true), (late.type, late.IsDamaged));
        Pick(1);

        Drop(1);
        Resource early = PutIn(1, "Cauldron", ResourceType.Crystal);
        // Taken out at 5 s, half done, the crystal stays Crystal and is damaged.
        Do("wait 5");
        Pick(1);
        Assert.Equal((ResourceType.Crystal, true), (early.type, early.IsDamaged));
    }

    [Fact]
    public void MagicCircleEnchantsStoneAndDamagesItEarly()
    {
        Game();
        Resource stone = PutIn(1, "MagicCircle", ResourceType.Stone);
        // The circle finishes between 9.8 s and 10.2 s.
        Do("wait 9.8");
        Assert.Equal(ResourceType.Stone, stone.type);
        Do("wait 0.4");
        Assert.Equal((ResourceType.EnchantedStone, "EnchantedStone", false), (stone.type, stone.sprite.sprite.name, stone.IsDamaged));
        Pick(1);

        Drop(1);
        Resource early = PutIn(1, "MagicCircle", ResourceType.Stone);
        Do("wait 5");
        Pick(1);
        Assert.Equal((ResourceType.Stone, true), (early.type, early.IsDamaged));
    }

    [Fact]
    public void MachinesRefuseASecondResourceKeepOthersAndNeedEmptyHandsToHammer()
    {
        Game();
        Resource iron = PutIn(1, "Forge", ResourceType.Iron);
        Machine forge = Find<Machine>("Forge");
        // A loaded machine refuses a second resource, which stays at the hold point.
        Resource second = PutIn(1, "Forge", ResourceType.Iron);
        Assert.Same(iron, forge.currentResource);
        Assert.Equal(Child("Player1", "HoldPoint").position, second.transform.position);
        // With the refused iron still in hand, Button2 does not hammer, so the bar stays at 0.
        Do("press Joystick1Button2", "wait 0.05");
        Assert.Equal(0, forge.progressBar.fillAmount);

        Drop(1);
        PutIn(1, "Cauldron", ResourceType.Stone);
        Machine cauldron = Find<Machine>("Cauldron");
        // The cauldron accepts the stone but never works it. After 16 s, past both its 10 s time
        // and the late-damage case, the stone is unchanged and the machine is Idle.
        Do("wait 16");
        Assert.Equal((ResourceType.Stone, false, MachineState.Idle), (cauldron.currentResource.type, cauldron.currentResource.IsDamaged, cauldron.state));
    }

    [Fact]
    public void MechaUsesRequestedItemsAndRefusesOthers()
    {
        Game();
        Mecha mecha = Find<Mecha>("Mecha1");
        Assert.Equal(new[] { "Stone", "Iron", "Crystal" }, mecha.requestedItems.Select(r => r.sprite.name));
        PutIn(1, "Mecha1", ResourceType.Iron);
        // A delivered item shrinks its icon to zero scale and leaves the hands empty.
        Assert.Equal(Vector3.zero, mecha.requestedItems[1].transform.localScale);
        Assert.False(Child("Player1", "Hands").GetComponent<PlayerObjects>().loading);

        PutIn(1, "Mecha1", ResourceType.IronGear);
        // A wrong item is refused with a commentator line and stays in hand.
        Assert.Equal("Belle brings the wrong piece!", Said());
        Assert.True(Child("Player1", "Hands").GetComponent<PlayerObjects>().loading);
        Drop(1);

        PutIn(1, "Mecha1", ResourceType.Stone);
        PutIn(1, "Mecha1", ResourceType.Crystal);
        // Filling all three requests raises the mecha's sprite a level and loads the next level's
        // requests.
        Assert.Equal("Mecha1Level1", Find<SpriteRenderer>("Mecha1").sprite.name);
        Assert.Equal(new[] { "EnchantedStone", "ImprovedCrystal", "IronGear" }, mecha.requestedItems.Select(r => r.sprite.name));
        Assert.Equal("Belle repairs a level of the mecha!", Said());
    }

    [Fact]
    public void ThirdLevelWins()
    {
        Game();
        // Player 2 feeds Mecha2 the items of levels 0, 1 and 2 in order.
        foreach (ResourceType type in GameManager.instance.GetMechaRequest(0).Concat(GameManager.instance.GetMechaRequest(1)).Concat(GameManager.instance.GetMechaRequest(2)))
            PutIn(2, "Mecha2", type);
        Assert.Equal("Tamarys rebuilds the mecha!", Said());
        Assert.Equal("#2 wins", Find<Text>("Timer").text);
        // A win stops the Music and plays the GameManager's own AudioSource.
        Assert.False(Find<AudioSource>("Music").isPlaying);
        Assert.True(Find<AudioSource>("GameManager").isPlaying);
        Assert.Equal((6f, 5f), (Animation("Belle"), Animation("Tamarys")));
        Vector3 before = At("Player1");
        // The loser can't move, and the results screen again waits about 4 s.
        Do("axis cfJ00 1", "wait 3.8");
        Assert.Equal(before, At("Player1"));
        Assert.False(Shown("ResultsScreen"));
        Do("wait 0.3");
        Assert.Equal("TamarysWinsBackground", Find<Image>("Background").sprite.name);
        Assert.Equal(("BelleLoses", "TamarysWins"), (Find<Image>("Player1Result").sprite.name, Find<Image>("Player2Result").sprite.name));
    }

    [Fact]
    public void DoveBlocksAMachineForFiveSeconds()
    {
        Game();
        Resource iron = PutIn(1, "Forge", ResourceType.Iron);
        Machine forge = Find<Machine>("Forge");
        Resource dove = PutIn(1, "Forge", ResourceType.Dove);
        // A delivered dove is used up: its object is destroyed, the DoveAttack overlay shows and
        // the commentator speaks.
        Assert.True(dove == null);
        Assert.True(Shown("DoveAttack"));
        Assert.Equal("Belle sends a dove to the machine!", Said());
        // While the dove blocks the forge, a press does not take the iron out.
        Pick(1);
        Assert.Same(iron, forge.currentResource);

        PutIn(1, "Cauldron", ResourceType.Dove);
        Resource crystal = PutIn(1, "Cauldron", ResourceType.Crystal);
        // A dove on the empty cauldron makes it refuse the crystal that follows.
        Assert.True(Find<Machine>("Cauldron").currentResource == null && crystal.machine == null);

        Do("wait 5");
        // After 5 s the overlay hides, and the forge gives up its iron again.
        Assert.False(Shown("DoveAttack"));
        StandAt("Forge");
        Pick(1);
        Assert.True(forge.currentResource == null && iron.machine == null);
    }

    [Fact]
    public void CatSwapsTheFirstOpenRequestAndShowsForTwoSeconds()
    {
        Game();
        Mecha mecha = Find<Mecha>("Mecha1");
        PutIn(1, "Mecha1", ResourceType.Stone);
        // Slot 0 was filled by the stone, so the cat changes slot 1, the first still open.
        Resource cat = PutIn(1, "Mecha1", ResourceType.Cat);
        Assert.True(cat == null);
        Assert.True(Shown("Cat2") && !Shown("Cat1"));
        // The new request is drawn from the items of the three levels, and its icon comes from
        // GetUpgradeSprite.
        Assert.Contains(mecha.request[1], Enumerable.Range(0, 3).SelectMany(GameManager.instance.GetMechaRequest));
        Assert.Equal(GameManager.instance.GetUpgradeSprite(mecha.request[1]), mecha.requestedItems[1].sprite);
        Assert.Equal("A cat climbs on the mecha of Belle", Said());
        Do("wait 2.1");
        Assert.False(Shown("Cat2"));
    }

    [Fact]
    public void CarrotMakesTheCommentatorSpeakForFourSeconds()
    {
        Game();
        Give(2, ResourceType.Carrot);
        // A second press with the carrot in hand uses it, and Tamarys's portrait shows with the
        // line.
        Pick(2);
        Assert.Equal("Tamarys waves a carrot around!", Said());
        Assert.True(Shown("TamarysPortrait") && !Shown("BellePortrait"));
        Do("wait 4.1");
        // The line and the portrait clear after about four seconds.
        Assert.Equal("", Said());
        Assert.False(Shown("TamarysPortrait"));
    }
}
