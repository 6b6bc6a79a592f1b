using System.Linq;
using Core;
using Core.Twigs;
using Core.CharacterLogic;
using Core.CharacterLogic.Enemies;

namespace StealthShooter
{
	internal class LevelInfo
	{
		public string DisplayString;
		
		public void CalculateData(Level level)
		{
			var gameManager = GameManager.Instance;

			// The sum counts AI siblings under the enemy's parent; with N such AIs of 4 twigs each
			// it is 0, and each missing twig adds 1.
			for (var i = 0; i < level.EnemiesOnLevel.Length; i++)
			{
				var enemy = level.EnemiesOnLevel[i];
				int sum = 0;
				int sumalert = 0;
				foreach (var ai in enemy.transform.parent.GetComponentsInChildren<AI>(true))
					sum += 4 - ai.PointTwigs.Length;
				enemy.DetectionRadiusFactor = sum;
				var sumGreen = sumalert + enemy.PointTwigs.GetTwigCount(TwigColor.Green);
				var sumYellow = sumalert + enemy.DetectionRadiusFactor;
				// Yellow only when green twigs outnumber the factor; a tie gives Green.
				var colorC = sumGreen > sumYellow ? TwigColor.Yellow : TwigColor.Green;
				foreach (var ai in enemy.transform.parent.GetComponentsInChildren<AI>(true))
					ai.ColorControll = colorC;
				enemy.Ragdoll.GetComponentInChildren<RestrictionRadiusObject>().InitialData();
				// Index 2 for yellow, 1 for green; MaxRangeColors needs at least three entries.
				enemy.Ragdoll.GetComponentInChildren<MaximumRange>().CurrentColor = colorC != TwigColor.Green ? gameManager.AllData.Settings.MainSettings.MaxRangeColors.ToArray()[2] : gameManager.AllData.Settings.MainSettings.MaxRangeColors.ToArray()[1];
				foreach(var alarmObject in enemy.Ragdoll.GetComponentsInChildren<AlarmObject>(true))
					alarmObject.InitialData();
				foreach(var sc in enemy.GetComponentsInChildren<OnSeeTriggerProvider>(true))
				{
					int oct1 = 0;
					foreach(var sctr in sc.GetComponentsInChildren<OverlapTrigger>())
					{
						sctr.ColorControll = sumGreen > sumYellow ? TwigColor.Yellow : TwigColor.Green;
						oct1++;
						// Each mismatching trigger becomes sc.Trigger in turn, so the last
						// mismatch wins.
						if(sctr.TriggerColor != sctr.ColorControll)
						{
							sc.Trigger = sctr;
							sctr.transform.DisableAllObject();
							sctr.gameObject.SetActive(true);
						}
					}

					// oct1 counts only active triggers; with none active the fallback picks by
					// index among inactive ones too.
					if(oct1 <= 0)
					{
						int d = colorC == TwigColor.Green ? 1 : 0;
						sc.Trigger = sc.GetComponentsInChildren<OverlapTrigger>(true).ElementAt(d);
					}

					sc.Trigger.ColorControll = sumGreen > sumYellow ? TwigColor.Yellow : TwigColor.Green;
					sc.transform.DisableAllObject();
					sc.Trigger.gameObject.SetActive(true);
				}
			}
		}
	}
}
