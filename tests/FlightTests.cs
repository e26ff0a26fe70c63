/*
 * Checks the flight itself: avatar lives and physics, gates and coins, difficulty by distance,
 * bonuses, hits, death, scenery scrolling, cheat detection and the day cycle. Fly starts a game,
 * loads a mode, runs an optional hook on the mode, then requests state 3 and steps until state 5.
 * Each test then acts through Flap, Touch, Bonus or fired events. It reads results back from the
 * mode, from the panels via Label, and from AudioSource.Played. Invincible is applied where a test
 * runs for seconds and must not end on a hit. The last test builds a MoveFromPointToPoint rig on
 * its own.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Core;
using Xunit;

public class FlightTests
{
    // From the intro (requested as the tutorial does) to the gameplay.
    static FitFlapGameMode Fly(string mode = "TouchGameMode", System.Action<FitFlapGameMode> before = null)
    {
        Game.Start();
        Game.Context.GameModes.Load(mode);
        Game.Step();
        FitFlapGameMode level = Game.Context.GameModes.GetCurrent<FitFlapGameMode>();
        // The hook runs after the mode's first frame and before state 3, so subscriptions it makes
        // see events from the start of the flight.
        if (before != null)
        {
            before(level);
        }
        level.SwitchState(3);
        // The loop allows at most 300 frames, ten seconds, so a stuck intro fails the assertion
        // instead of hanging. One more frame then runs the first gameplay frame.
        for (int i = 0; i < 300 && Game.StateId != 5; i++)
        {
            Game.Step();
        }
        Assert.Equal(5, Game.StateId);
        Game.Step();
        return level;
    }

    static void Flap(bool camera)
    {
        // In touch mode, a flap is one tap plus one frame at the rest height. In camera mode, it
        // is a 20-frame beat with height 0.35 + 0.05 × k, reaching 0.85 at i = 10 and falling
        // back, with no tap.
        if (!camera)
        {
            Host.Tap();
        }
        for (int i = 0; i < (camera ? 20 : 1); i++)
        {
            float height = 0.35f + 0.05f * (i < 10 ? i : 20 - i);
            SkeletonMotionDevice.SetHands(0.35f, height, 0.65f, height);
            Game.Step();
        }
    }

    static void Invincible(FitFlapGameMode level)
    {
        // The Hit invincibility is set directly with a duration of 1000 seconds, without a real
        // hit.
        level.AvatarControl.InvincibilityDuration = 1000f;
        level.AvatarControl.InvincibleState = AvatarControl.eInvincibility.Hit;
    }

    static void Touch(FitFlapGameMode level, Component thing)
    {
        // The collectible is moved onto the avatar's position, and one frame is stepped so the
        // contact is handled.
        thing.transform.position = level.AvatarControl.transform.position;
        Game.Step();
    }

    static string Label(string panel, string label)
    {
        // GetComponentsInChildren without includeInactive skips inactive objects, so a hidden or
        // absent label gives null. The cheat test relies on this.
        return Game.Context.panelManager.GetPanel(panel).GetComponentsInChildren<UILabel>().FirstOrDefault(l => l.name == label)?.text;
    }

    [Theory]
    [InlineData("TouchGameMode", false)]
    [InlineData("MotionGameMode", true)]
    public void AvatarHasTheCharactersLivesAFlapLiftsItGravityLowersIt(string mode, bool camera)
    {
        FitFlapGameMode level = Fly(mode);
        int lives = Game.Context.PlayerCharacter.GetCurrentCharacter().TotalHitpoints;
        // The avatar starts with the character's total hitpoints, shown as lives/lives, for
        // example "3/3".
        Assert.Equal(lives, level.AvatarControl.LifeNumber);
        Assert.Equal(lives + "/" + lives, Label("GamePlayPanel", "label"));

        Flap(camera);
        Assert.True(level.AvatarControl.Motion.VerticalVelocity > 0f);
        Assert.Contains("SFX_Flap", AudioSource.Played);
        float after = level.AvatarControl.transform.position.y;
        // After 0.2 s the avatar is still rising. After 0.4 s more, its velocity is negative and
        // it is below that peak.
        Game.Step(0.2f);
        float top = level.AvatarControl.transform.position.y;
        Assert.True(top > after);

        Game.Step(0.4f);
        Assert.True(level.AvatarControl.Motion.VerticalVelocity < 0f);
        Assert.True(level.AvatarControl.transform.position.y < top);
    }

    [Fact]
    public void GatesComeAtThePatternsSpeedFireAddGateAndAreRecycled()
    {
        int added = 0;
        // The subscription runs in the hook before the flight starts, so the gates created at the
        // start are all counted.
        FitFlapGameMode level = Fly(before: l => Game.Context.EventManager.Subscribe("AddGate", a => added++));
        GatesManager gates = level.GatesManager;
        Assert.Equal(GatesManager.GenerationRight, gates.Gates[0].Transform.localPosition.x, 3);
        Assert.Equal(gates.GenerationPlatformNumber, added);
        Assert.Equal(added * level.CoinsManager.Generator.CoinsPerGate, level.CoinsManager.Collectibles.Count);

        Invincible(level);
        Gate first = gates.Gates[0];
        float x = first.Transform.localPosition.x;
        Game.Step(1f);
        // Over one second a gate moves by ObstaclesVelocity, within ±0.2.
        Assert.InRange(first.Transform.localPosition.x - x - gates.ObstaclesVelocity, -0.2f, 0.2f);
        Game.Step(20f);
        // After 20 more seconds, more gates have been added than exist under the Creator, so gates
        // are reused.
        Assert.True(added > gates.Creator.transform.childCount);
    }

    /// <summary>
    /// Worked values: at 0 m the speed is -5 with a minimum gap of 4, at 500 m it is -7 and 3.25,
    /// and at 3000 m it is -9 and 2.5.
    /// </summary>
    [Theory]
    [InlineData(0f, -5f, 4f)]
    [InlineData(500f, -7f, 3.25f)]
    [InlineData(3000f, -9f, 2.5f)]
    public void ThePatternGetsHarderWithTheDistance(float distance, float speed, float minGap)
    {
        FitFlapGameMode level = Fly();
        Pattern pattern = level.GatesManager.Generator.CurrentPattern;
        pattern.UpdatePattern(distance);
        Assert.Equal(speed, pattern.ObstaclesSpeed, 3);
        Assert.Equal(minGap, pattern.XGap.x, 3);
    }

    static ACollectibles Bonus(FitFlapGameMode level, CollectibleType type)
    {
        CoinsGenerator generator = level.CoinsManager.Generator;
        // Skip(1) leaves out the first enum value. For every other type, the field named type +
        // "Chance" is set by reflection to 1 for the wanted type and 0 for the rest. A type
        // without such a field throws on SetValue.
        foreach (CollectibleType kind in System.Enum.GetValues(typeof(CollectibleType)).Cast<CollectibleType>().Skip(1))
        {
            typeof(CoinsGenerator).GetField(kind + "Chance").SetValue(generator, kind == type ? 1f : 0f);
        }
        generator.UpdateCoinScoreInterval(level.Score + generator.BonusScoreInterval);
        level.CoinsManager.TryToAddCoins(level.GatesManager.Gates[0], 0f);
        // Single fails the test unless exactly one collectible of the type exists.
        return level.CoinsManager.Collectibles.Single(c => c.Type == type);
    }

    [Theory]
    [InlineData("Coin", 1, "SFX_Coin")]
    [InlineData("MoneyBag", 10, "SFX_MoneyBag")]
    [InlineData("MoneyBagBig", 25, "SFX_MoneyBag")]
    [InlineData("MoneyBagMonster", 50, "SFX_MoneyBag")]
    public void CoinsAndMoneyBagsTouchedCountOnThePanel(string type, int coins, string sound)
    {
        FitFlapGameMode level = Fly();
        // A plain coin is taken from those already placed, while bonuses are made through Bonus.
        ACollectibles coin = type == "Coin" ? level.CoinsManager.Collectibles.First()
            : Bonus(level, (CollectibleType)System.Enum.Parse(typeof(CollectibleType), type));
        Touch(level, coin);
        // The coin value per type is 1, 10, 25 or 50, and it is shown on flapsLabel. The touched
        // item leaves the list.
        Assert.Equal(coins, level.Coins);
        Assert.Equal(coins.ToString(), Label("GameCommonPanel", "flapsLabel"));
        Assert.DoesNotContain(coin, level.CoinsManager.Collectibles);
        Assert.Contains(sound, AudioSource.Played);
    }

    [Fact]
    public void AHitCostsAHeartNotWhileInvincibleABottleGivesItBack()
    {
        FitFlapGameMode level = Fly();
        AvatarControl avatar = level.AvatarControl;
        Obstacle obstacle = level.GatesManager.Gates[0].GroundObstacles[0];
        BKEventParameter hit = new BKEventParameter { sender = obstacle };
        // The hit is fired as an event with the obstacle as sender, without a real collision. One
        // heart of three leaves a health of 2/3.
        Game.Context.EventManager.FireEvent("CollisionWithObstacle", hit);
        Assert.Equal(2f / 3f, avatar.Stats.Health, 3);
        Assert.Equal("2/3", Label("GamePlayPanel", "label"));
        Assert.Contains(obstacle.Matter == Obstacle.EMatter.Wood ? "SFX_HitWood" : "SFX_HitRock", AudioSource.Played);

        // A second hit one second later leaves the health unchanged.
        Game.Step(1f);
        Game.Context.EventManager.FireEvent("CollisionWithObstacle", hit);
        Assert.Equal(2f / 3f, avatar.Stats.Health, 3);

        // A bottle restores the health to 1 and counts once in bonusRestored.
        Touch(level, Bonus(level, CollectibleType.Bottle));
        Assert.Equal(1f, avatar.Stats.Health, 3);
        Assert.Equal("3/3", Label("GamePlayPanel", "label"));
        Assert.Equal(1, level.sessionStats.bonusRestored);
    }

    [Fact]
    public void ABoostSpeedsUpForItsDistanceInvincible()
    {
        FitFlapGameMode level = Fly();
        Pattern pattern = level.GatesManager.Generator.CurrentPattern;
        float speed = pattern.ObstaclesSpeed;
        ABoost boost = (ABoost)Bonus(level, CollectibleType.Boost);
        Touch(level, boost);
        // The obstacle speed is multiplied by boost.speed. The loop waits up to 600 frames, 20 s,
        // for the Boost invincibility to end.
        Assert.Equal(speed * boost.speed, pattern.ObstaclesSpeed, 1);
        float start = level.Score;
        for (int i = 0; i < 600 && level.AvatarControl.InvincibleState == AvatarControl.eInvincibility.Boost; i++)
        {
            Game.Step();
        }
        // The score grows by the boost distance within ±1, the health stays full, and the speed
        // returns to within 1 below its earlier value.
        Assert.InRange(level.Score - start, boost.distance - 1f, boost.distance + 1f);
        Assert.Equal(1f, level.AvatarControl.Stats.Health);
        Assert.InRange(pattern.ObstaclesSpeed, speed - 1f, speed);
    }

    [Fact]
    public void AMagnetPullsTheCoinsInRangeForItsTime()
    {
        FitFlapGameMode level = Fly();
        Invincible(level);
        Magnet magnet = (Magnet)Bonus(level, CollectibleType.Magnet);
        Touch(level, magnet);
        ACollectibles coin = level.CoinsManager.Collectibles.First(c => c.Type == CollectibleType.Coin);
        // The coin is placed 0.5 inside the magnet's range, to the right of the avatar. Within 0.4
        // s it is collected, and after the magnet's duration the magnet is inactive.
        coin.transform.position = level.AvatarControl.transform.position + new Vector3(magnet.range - 0.5f, 0f, 0f);
        Game.Step(0.4f);
        Assert.DoesNotContain(coin, level.CoinsManager.Collectibles);
        Game.Step(magnet.duration);
        Assert.False(level.AvatarControl.magnet.IsActive);
    }

    [Theory]
    [InlineData("TouchGameMode")]
    [InlineData("MotionGameMode")]
    public void WithoutFlapsTheAvatarFallsDiesAndGoesToContinue(string mode)
    {
        FitFlapGameMode level = Fly(mode);
        int zero = 0;
        Game.Context.EventManager.Subscribe("ZeroHealth", a => zero++);
        // The loop runs up to 900 frames, 30 s, while still in state 5. Without flaps, ZeroHealth
        // fires exactly once, the avatar is Dead and the mode moves to state 7.
        for (int i = 0; i < 900 && Game.StateId == 5; i++)
        {
            Game.Step();
        }
        Assert.Equal(1, zero);
        Assert.Equal(AvatarControl.AvatarState.Dead, level.AvatarControl.State);
        Assert.Equal(7, Game.StateId);
        Assert.Equal("0/3", Label("GamePlayPanel", "label"));
        Assert.Contains(AudioSource.Played, n => n.StartsWith("SFX_Hit"));
        Assert.False(((FitFlapGameplayState)level.GetState(5)).anticheat.enabled);
    }

    [Fact]
    public void DistanceIsTheScrolledWaySceneryWrapsWithoutGaps()
    {
        FitFlapGameMode level = Fly();
        Invincible(level);
        // The score grows by minus the scrolling speed times the time. At a speed of -5, ten
        // seconds add about 50, so start - Score is about -50. The bounds use the speed at the end
        // and at the start, each widened by 0.5.
        float start = level.Score, speed = level.UIParallax.ScrollingSpeed.x;
        Game.Step(10f);
        Assert.InRange(start - level.Score, level.UIParallax.ScrollingSpeed.x * 10f - 0.5f, speed * 10f + 0.5f);
        // The label shows the score cut to an integer, so 812.6 becomes "812 m".
        Assert.Equal((int)level.Score + " m", Label("GameCommonPanel", "distanceLabel"));
        foreach (UIParallaxLayer layer in level.UIParallax.Layers)
        {
            // The elements of each layer, sorted by x, must be exactly one layer width apart to
            // two decimals, so wrapped pieces neither overlap nor leave a gap.
            float[] xs = layer.GetComponentsInChildren<UIParallaxElement>().Select(e => e.transform.localPosition.x).OrderBy(x => x).ToArray();
            Assert.All(xs.Skip(1).Zip(xs, (b, a) => b - a), d => Assert.Equal(layer.Size.x, d, 2));
        }
    }

    [Theory]
    [InlineData("MotionGameMode", true)]
    [InlineData("TouchGameMode", false)]
    public void ATapWithoutMovingInTheCameraModeIsACheatAFlapIsNot(string mode, bool cheat)
    {
        Fly(mode);
        // The test first makes a real flap, a beat in camera mode or a tap in touch mode, and no
        // cheating sound may follow within a second.
        Flap(cheat);
        Game.Step(1f);
        Assert.DoesNotContain("SFX_Cheating", AudioSource.Played);
        // A bare tap in camera mode counts as cheating, with a sound and a shown label. In touch
        // mode it does not.
        Host.Tap();
        Game.Step();
        Assert.Equal(cheat, AudioSource.Played.Contains("SFX_Cheating"));
        Assert.Equal(cheat, Label("GamePlayPanel", "cheatingLabel") != null);
    }

    [Fact]
    public void NightFallsHalfwayThroughTheCycle()
    {
        FitFlapGameMode level = Fly();
        // The score is set directly to half a cycle. After 2.5 s the candle is on, insects are
        // heard, and the foreground has more blue than red.
        level.Score = level.timeCycle.distanceCycle / 2f;
        Game.Step(2.5f);
        Assert.True(level.candle.activeSelf);
        Assert.Contains("SFX_Insect", AudioSource.Played);
        Assert.True(level.timeCycle.foreGround[0].color.b > level.timeCycle.foreGround[0].color.r);
    }

    [Fact]
    public void EachMovedObjectKeepsItsOwnSpeed()
    {
        Game.Start();
        MoveFromPointToPoint machine = new GameObject("Rig").AddComponent<MoveFromPointToPoint>();
        Transform near = new GameObject("Near").transform, far = new GameObject("Far").transform;
        far.position = new Vector3(10f, 0f, 0f);
        // The object far starts at x 10 and near at the origin, with one target point at the
        // origin. Each frame steps, then calls MoveToPoint.
        machine.ObjectsToMove = new List<Transform> { far, near };
        machine.Points = new List<Transform> { new GameObject("Point").transform };
        machine.SmoothTime = 0.3f;
        machine.MaxSpeed = 100f;
        for (int i = 0; i < 10; i++)
        {
            Game.Step();
            machine.MoveToPoint();
        }
        // near is already on the point and stays there. far has moved but not arrived after ten
        // frames, so each object keeps its own speed.
        Assert.Equal(Vector3.zero, near.position);
        Assert.InRange(far.position.x, 0.1f, 9.9f);

        // Paused, a moving point leaves the objects where they are.
        Vector3 stopped = far.position;
        machine.MovingPoint = true;
        machine.SuperSmoothSpeedFactor = 5f;
        Time.timeScale = 0f;
        Game.Step();
        machine.MoveTowardMovingPoint();
        Assert.Equal(stopped, far.position);
    }
}
