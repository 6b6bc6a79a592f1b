/*
 * Tests the reward systems in two ways. Unit-style tests build a bare GameManager with hand-filled
 * gift, key, daily-reward and rank components and call them directly. Scene tests load the full
 * scene through Scene() and press buttons by name. Ads() sets up the advertising manager only
 * while AdvertisingManager.Instance is null, and reuses it afterwards. Expected XP and key counts
 * assume both start at 0 in each test.
 */
using System;
using Core;
using Core.UI;
using StealthShooter;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace Security.Tests
{
    public class RewardsTests : TestPrefs
    {
        // A GameManager holding only the reward stores; its object is then disabled so its Start never runs.
        private static GameManager Game()
        {
            var go = new GameObject("Game");
            var game = go.AddComponent<GameManager>();
            var gifts = go.AddComponent<GiftController>();
            // In both skin lists, index 0 is Force-unlocked and index 1 is the only one that can
            // be locked, which the random-skin test relies on.
            SetField(gifts, "_bowWithEffectDatas", new[]
            {
                new BowWithEffectData { KillEffect = KillEffect.Default, UnlockType = UnlockGiftType.Force },
                new BowWithEffectData { KillEffect = KillEffect.Freese, UnlockType = UnlockGiftType.RandomUnlock },
            });
            gifts._handGiftDatas = new[]
            {
                new HandGiftData { HandType = HandType.Default, UnlockType = UnlockGiftType.Force },
                new HandGiftData { HandType = HandType.Lizard, UnlockType = UnlockGiftType.Daily },
            };
            var keys = go.AddComponent<LootKeysManager>();
            SetField(keys, "_maxKeys", 3);
            var daily = go.AddComponent<DailyRewardManager>();
            // Day 0 gives 10 XP and day 1 opens the Lizard hand; the list has two days, so the
            // index wraps after day 1.
            SetField(daily, "_dailyRewards", new[]
            {
                new DailyRewardData { RewardType = DailyRewardType.Xp, XpCount = 10 },
                new DailyRewardData { RewardType = DailyRewardType.Skins, Bow = KillEffect.Default, Hands = HandType.Lizard },
            });
            SetField(game, "_giftController", gifts);
            var ranks = go.AddComponent<RankController>();
            SetField(ranks, "_rankDatas", new[] { new RankData(), new RankData { ReachAfter = 100 } });
            SetField(game, "_rankController", ranks);
            SetField(game, "_lootKeysManager", keys);
            SetField(game, "_dailyRewardManager", daily);
            // Deactivated after setup so the GameManager's Start does not run on these hand-set
            // fields.
            go.SetActive(false);
            return game;
        }

        private static AdvertisingManager Ads()
        {
            if (AdvertisingManager.Instance == null)
            {
                // The settings are registered under a resource name before the manager component
                // is added. One 1/60 player-loop step then runs before Instance is read.
                var settings = ScriptableObject.CreateInstance<AlvolixSettings>();
                SetField(settings, "m_rewardedAdUnitId", "rewarded");
                SetField(settings, "m_interstitialAdUnitId", "inter");
                Resources.Register("AlvolixSettings", settings);
                var ads = new GameObject("Ads").AddComponent<AdvertisingManager>();
                // A 30 cooldown between interstitials; the ad test steps 31 to pass it.
                SetField(ads, "_timeBetweenInterstitial", 30f);
                PlayerLoop.Step(1 / 60f);
            }
            return AdvertisingManager.Instance;
        }

        [Fact]
        public void ARandomLockedSkinIsNeverOneAlreadyOpen()
        {
            var gifts = Game().GiftController;

            // With both index-1 skins locked, each of four draws must be one of them, never a
            // Force entry.
            for (int i = 0; i < 4; i++)
            {
                var gift = gifts.GetRandomLockedSkin();
                Assert.True(gift == gifts.BowWithEffectDatas[1] || gift == gifts.HandGiftDatas[1]);
            }

            // Opening the hand leaves the bow as the only result, and opening both makes
            // GetRandomLockedSkin return null.
            gifts.HandGiftDatas[1].SetOpen(ChangeCondition.daily_bonus);
            for (int i = 0; i < 4; i++)
                Assert.Same(gifts.BowWithEffectDatas[1], gifts.GetRandomLockedSkin());

            gifts.BowWithEffectDatas[1].SetOpen(ChangeCondition.ad_watch);
            Assert.Null(gifts.GetRandomLockedSkin());
        }

        [Fact]
        public void TheDailyRewardIsGrantedOncePerDayAndTheIndexWrapsAfterTheLastDay()
        {
            var game = Game();
            var daily = game.DailyRewardManager;

            // The argument scales the XP: day 0's 10 XP claimed with 2 gives 20. The second claim
            // on the same day changes nothing, so XP stays 20 and the index only reaches 1.
            daily.DailyRewardClaimed(2);
            daily.DailyRewardClaimed(2);
            Assert.Equal(20, PrefsContainer.XP);
            Assert.Equal(1, PrefsContainer.DailyRewardIndex);
            Assert.False(daily.IsCanClaim);

            // Moving the last claim date back one day, in yyyy-MM-dd form, reopens the claim. Day
            // 1 opens the Lizard hand, the index wraps to 0 and the XP stays 20.
            PrefsContainer.LastDateClaimDailyReward = DateTime.Now.AddDays(-1).ToString("yyyy-MM-dd");
            daily.DailyRewardClaimed(1);
            Assert.True(game.GiftController.HandGiftDatas[1].IsOpened());
            Assert.Equal(0, PrefsContainer.DailyRewardIndex);
            Assert.Equal(20, PrefsContainer.XP);
        }

        [Fact]
        public void AChestGivesTheBestRewardAndOneKeyThenTheAdTiersGiveMoreXpAndTwoKeys()
        {
            Game();
            var go = new GameObject("Chests");
            // Unity does not run Awake on a component added to an inactive object, so the page
            // only runs the code these calls reach.
            go.SetActive(false);
            var page = go.AddComponent<ChestsPage>();
            var xp = new RewardedGiftData { ChestRewardType = RewardedGiftType.Xp, XpPlayerCount = new MinMaxInt { Min = 10, Max = 20 } };
            var skin = new RewardedGiftData { ChestRewardType = RewardedGiftType.RandomSkin };
            SetField(page, "_rewards", new[] { xp });
            SetField(page, "_alternativeBestReward", skin);

            // With an XP best reward, a _rewardState left at 0 swaps in the alternative skin
            // reward and grants one key.
            SetField(page, "_bestReward", xp);
            Assert.Same(skin, page.GetReward());
            Assert.Equal(1, PrefsContainer.LootKey);

            // State 1 gives the XP reward with a value from 10 up to 40, twice the listed maximum
            // of 20, and two more keys, taking 1 to 3.
            SetField(page, "_rewardState", 1);
            Assert.Same(xp, page.GetReward());
            Assert.InRange(xp.XpPlayerCount.Value, 10, 40);
            Assert.Equal(3, PrefsContainer.LootKey);

            // State 2 starting from 0 keys also gives the XP reward and 2 keys.
            SetField(page, "_rewardState", 2);
            PrefsContainer.LootKey = 0;
            Assert.Same(xp, page.GetReward());
            Assert.Equal(2, PrefsContainer.LootKey);
        }

        [Fact]
        public void AWheelStoppingPastAFullTurnGrantsAValidSegment()
        {
            var page = Scene().LuckyWheelPage;
            var wheel = (LuckyWheel)GetField(page, "_luckyWheel");
            // A curve with no keys evaluates to 0 everywhere.
            SetField(wheel, "_rotateAnimationCurve", new AnimationCurve());
            page.gameObject.SetActive(true);
            var segments = page.GetComponentsInChildren<LuckyWheelSegment>();
            for (int i = 0; i < segments.Length; i++)
                segments[i].SetRewardData(new RewardedGiftData { ChestRewardType = RewardedGiftType.Xp, Xp = 100 + i });

            ((Rigidbody2D)GetField(wheel, "_wheelRigidbody")).rotation = -(360f + 45f);
            Assert.True(Host.Program.Click("tapToSpinButton"));
            Host.Program.Frames(200);

            Assert.Equal(101, PrefsContainer.XP);
        }

        [Fact]
        public void AWheelStillTurningAfterItsSpinCurveSlowsToAStopBeforeItRewards()
        {
            var page = Scene().LuckyWheelPage;
            var wheel = (LuckyWheel)GetField(page, "_luckyWheel");
            var body = (Rigidbody2D)GetField(wheel, "_wheelRigidbody");
            page.gameObject.SetActive(true);
            Assert.True(Host.Program.Click("tapToSpinButton"));
            // Steps until the spin curve's progress reaches 1. At that point the body must still
            // spin faster than -2 and nothing may have been granted yet.
            while ((float)GetField(wheel, "_speenEvaluate") < 1)
                Host.Program.Frames(1);

            Assert.True(body.angularVelocity < -2);
            Assert.Equal(0, PrefsContainer.XP + PrefsContainer.LootKey);
            Host.Program.Frames(60);
            // 60 frames later the wheel has stopped and XP or a key has been paid.
            Assert.Equal(0, body.angularVelocity);
            Assert.True(PrefsContainer.XP > 0 || PrefsContainer.LootKey > 0);
        }

        [Fact]
        public void EveryWheelSegmentShowsItsRewardIcon()
        {
            var page = Scene().LuckyWheelPage;
            page.gameObject.SetActive(true);

            Assert.All(page.GetComponentsInChildren<LuckyWheelSegment>(), segment => Assert.NotNull(((Image)GetField(segment, "_icon")).sprite));
        }

        [Fact]
        public void AWatchedAdRewardsOnceAndTheInterstitialWaitsForItsCooldown()
        {
            var ads = Ads();
            int rewarded = 0, interstitials = 0;
            Action<string, MaxSdkBase.AdInfo> shown = (id, info) => interstitials++;
            MaxSdkCallbacks.Interstitial.OnAdHiddenEvent += shown;

            // Each rewarded call runs its callback: 1 + 10 = 11 shows each ran exactly once.
            ads.ShowRewarded(AdRewardType.chest_key, () => rewarded++);
            ads.ShowRewarded(AdRewardType.lucky_wheel, () => rewarded += 10);
            Assert.Equal(11, rewarded);

            // The interstitial hidden-event handler counts showings. Of two back-to-back tries
            // only the first shows, and a third try after stepping 31 shows again.
            ads.TryShowInterstitial();
            ads.TryShowInterstitial();
            Assert.Equal(1, interstitials);
            PlayerLoop.Step(31f);
            ads.TryShowInterstitial();
            MaxSdkCallbacks.Interstitial.OnAdHiddenEvent -= shown;
            Assert.Equal(2, interstitials);
        }

        private static GameManager Scene()
        {
            Host.SceneBuilder.Load();
            Host.Program.Frames(5);
            return GameManager.Instance;
        }

        [Fact]
        public void TheGiftAfterAWinUnlocksAndEquipsTheClaimedSkin()
        {
            var gm = Scene();
            int done = 0;
            // ShowRewards opens the gift page, and done must be called exactly once after the
            // claim.
            gm.ShowRewards(() => done++);
            Host.Program.Frames(2);

            Assert.True(Host.Program.Click("claimButton"));
            // Reads the bow if SelectedBowIndex is above 0, otherwise the hand; either way it must
            // be a non-Force skin that is now open.
            var equipped = PrefsContainer.SelectedBowIndex > 0 ? (GiftData)gm.GiftController.SelectedBowEffectData : gm.GiftController.SelectedHandGiftData;
            Assert.True(equipped.UnlockType != UnlockGiftType.Force && equipped.IsOpened());
            Assert.Equal(1, done);
            Assert.False(gm.ClaimGiftPage.gameObject.activeSelf);
        }

        [Fact]
        public void AHandGiftAfterABowGiftShowsOnlyTheHandSelector()
        {
            var gm = Scene();
            // Claims a bow gift first, so the hand gift that follows must hide the weapon selector
            // again.
            gm.ClaimGiftPage.Activate(gm.GiftController.BowWithEffectDatas[1]);
            Assert.True(Host.Program.Click("claimButton"));
            gm.ClaimGiftPage.Activate(gm.GiftController.HandGiftDatas[1]);

            Assert.False(((GameObject)GetField(gm.ClaimGiftPage, "_skinWeaponSelector")).activeSelf);
            Assert.True(((GameObject)GetField(gm.ClaimGiftPage, "_skinHandSelector")).activeSelf);
        }

        [Fact]
        public void AnXpGiftAddsItsXpAndTheWatchedAdAddsItAgainOnce()
        {
            // Marks all four lockable skins as opened in PlayerPrefs before the load, so the gift
            // shown is XP, 50 or 100.
            foreach (var skin in new[] { "Bow_Freese", "Bow_Electro", "Hand_Deadpool", "Hand_Lizard" })
                PlayerPrefs.SetInt(skin, 1);
            var gm = Scene();
            int done = 0;
            gm.ShowRewards(() => done++);
            Host.Program.Frames(2);
            int gift = PrefsContainer.XP;
            Assert.True(gift == 50 || gift == 100);

            // Watching the ad adds the same XP once more, giving 2 × gift, then closes the page
            // and calls done once.
            Assert.True(Host.Program.Click("rewardedButton"));
            Assert.Equal(2 * gift, PrefsContainer.XP);
            Assert.Equal(1, done);
            Assert.False(gm.ClaimGiftPage.gameObject.activeSelf);
        }

        [Fact]
        public void AnAdUnlocksASkinInTheWindowAndSelectEquipsIt()
        {
            var log = new System.IO.StringWriter();
            var console = Console.Out;
            var gm = Scene();
            Assert.True(Host.Program.Click("selectionBowButton"));
            // Console output is captured only around the rewarded click, so the analytics line
            // must come from this unlock.
            Console.SetOut(log);
            Assert.True(Host.Program.Click("rewardedButton"));
            Console.SetOut(console);
            var freese = gm.GiftController.BowWithEffectDatas[1];
            Assert.True(freese.IsOpened());
            Assert.Contains("[GameAnalytics] design bow_unlock:Freese bow:ad_watch", log.ToString());

            // Only one bow opens: index 2 stays locked.
            Assert.False(gm.GiftController.BowWithEffectDatas[2].IsOpened());
            // Turns on the toggle of the Freese element, then Select saves index 1 as the chosen
            // bow.
            Array.Find(UnityEngine.Object.FindObjectsOfType<BowSelectorElement>(), e => e.GiftData == freese).Toggle.isOn = true;
            Assert.True(Host.Program.Click("selectButton"));
            Assert.Equal(1, PrefsContainer.SelectedBowIndex);
        }

        [Fact]
        public void TheDailyRewardOpensByItselfAndClaimingGrantsTodaysRewardOnce()
        {
            // With saved level 10 the daily page is already active after the load.
            PrefsContainer.Level = 10;
            var gm = Scene();
            Assert.True(gm.DailyRewardPage.gameObject.activeSelf);

            Assert.True(Host.Program.Click("claimButton"));
            // Claiming grants 50 XP, moves the index to 1 and hides the page; loading again on the
            // same day keeps the page closed.
            Assert.Equal(50, PrefsContainer.XP);
            Assert.Equal(1, PrefsContainer.DailyRewardIndex);
            Assert.False(gm.DailyRewardPage.gameObject.activeSelf);

            gm = Scene();
            Assert.False(gm.DailyRewardPage.gameObject.activeSelf);
        }

        [Fact]
        public void AShotKeyCageFliesToThePlayerAndFillsAKeySlot()
        {
            var gm = Scene();
            // Passing true finds the cage even while it is inactive; it is then switched on before
            // play starts.
            var cage = ((Level)gm.LevelManager.CurrentLevel.LevelBase).LevelPresets[0].GetComponentInChildren<KeyCage>(true);
            cage.gameObject.SetActive(true);
            Host.Program.Tap(new Vector3(540, 900, 0));
            Assert.True(Eventually(() => gm.GameState == GameState.Gameplay, 10f));
            Run(0.6f);

            Host.Program.Tap(Camera.main.WorldToScreenPoint(cage.transform.position));
            Run(2f);
            Assert.Equal(1, PrefsContainer.LootKey);
            var slots = gm.LootKeys.GetComponentsInChildren<UiFader>(true);
            // slots[1..] skips the first UiFader found; of the three remaining key slots only the
            // first is filled.
            Assert.Equal(new[] { true, false, false }, Array.ConvertAll(slots[1..], k => k.gameObject.activeSelf));
        }

        [Fact]
        public void WithFullKeysTheChestsOpenThenTheWheelSpinsAndNoThanksMovesOn()
        {
            // Three saved keys let each of the three chests open once.
            PrefsContainer.LootKey = 3;
            var gm = Scene();
            int done = 0;
            gm.ShowRewards(() => done++);
            Host.Program.Frames(2);
            Host.Program.Click("claimButton");
            Assert.True(gm.ChestsPage.gameObject.activeSelf);

            foreach (var chest in new[] { "Chest1", "Chest2", "Chest3" })
                Assert.True(Host.Program.Click(chest + "/openButton"));
            // Opening all three chests brings XP to 30; after Continue the keys are spent down to
            // 0 and the wheel page opens.
            Assert.Equal(30, PrefsContainer.XP);
            Host.Program.Frames(300);
            Assert.True(Host.Program.Click("continueButton"));
            Assert.Equal(0, PrefsContainer.LootKey);
            Assert.True(gm.LuckyWheelPage.gameObject.activeSelf);

            Assert.True(Host.Program.Click("tapToSpinButton"));
            Host.Program.Frames(300);
            // After the spin, XP has risen above 30 or a key was won; No Thanks then ends the
            // reward chain with a single done call.
            Assert.True(PrefsContainer.XP > 30 || PrefsContainer.LootKey > 0);
            Assert.Contains("[noThanksButton]", Host.Program.Screen());
            Assert.True(Host.Program.Click("noThanksButton"));
            Assert.Equal(1, done);
        }
    }
}
