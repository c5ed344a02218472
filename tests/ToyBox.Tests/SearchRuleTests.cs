/*
 * Checks the rules the search scene relies on by building GameConditionManager and
 * FurnitureController directly on new GameObjects after EngineHost.Reset, without loading a scene.
 * The condition manager is given a ConditionIconViewer, so each transition can be read from the
 * icon's sprite name. The save-time test reaches SearchGameSceneController's private simulation
 * methods by reflection and compares their answers with what the live manager reaches after the
 * same tap, for every start state and furniture. Being in the "Engine" collection, these tests do
 * not run in parallel with the other tests in that collection.
 */
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace ToyBox.Tests
{
    /// <summary>
    /// Rules of the search game: GameConditionManager's keep and count rule (and the save-time mirror of it in
    /// SearchGameSceneController), FurnitureController's reward roll and its condition change.
    /// </summary>
    [Collection("Engine")]
    public class SearchRuleTests
    {
        static GameConditionManager NewConditionManager(out Image icon)
        {
            var viewer = new GameObject("ConditionIcon").AddComponent<ConditionIconViewer>();
            // The Image is the one on the viewer's own object, so its sprite shows every
            // transition the manager makes.
            icon = viewer.GetComponent<Image>();
            return new GameConditionManager(viewer);
        }

        static FurnitureController NewFurniture(FurnitureModel model)
        {
            // The component is added first and then given the model through Initialize, as the
            // scene's furniture is.
            var furniture = new GameObject("Furniture").AddComponent<FurnitureController>();
            furniture.Initialize(model);
            return furniture;
        }

        [Fact]
        public void A_kept_condition_lasts_three_searches_then_falls_back_to_normal()
        {
            EngineHost.Reset();
            var manager = NewConditionManager(out var icon);
            // Moving to condition 2 starts its count at 3, as the countdown below shows.
            manager.ConditionTransition(2);
            Assert.Equal("condition_02", icon.sprite.name);

            // the same condition or the normal one keeps the current condition; any other replaces it
            Assert.True(manager.IsKeepCondition(2));
            Assert.True(manager.IsKeepCondition(1));
            Assert.False(manager.IsKeepCondition(3));

            // Two updates take the count from 3 to 1. The third ends the condition and goes back
            // to 1 with a count of 3.
            manager.UpdateRemaining();
            manager.UpdateRemaining();
            Assert.Equal((2, 1), (manager.CurrentConditionId, manager.RemainingCount));
            manager.UpdateRemaining();
            Assert.Equal((1, 3), (manager.CurrentConditionId, manager.RemainingCount));
            Assert.Equal("condition_01", icon.sprite.name);

            // the normal condition never counts down
            manager.UpdateRemaining();
            Assert.Equal((1, 3), (manager.CurrentConditionId, manager.RemainingCount));
        }

        [Fact]
        public void The_saved_next_condition_is_the_one_the_search_then_reaches()
        {
            EngineHost.Reset();
            const BindingFlags flags = BindingFlags.Instance | BindingFlags.NonPublic;
            var type = typeof(SearchGameSceneController);
            // The reflected names must match SearchGameSceneController's private members. GetField
            // or GetMethod returns null for any that do not.
            var managerField = type.GetField("conditionManager", flags);
            var simulateCondition = type.GetMethod("GetNextSimulatedCondition", flags);
            var simulateCount = type.GetMethod("GetNextSimulatedRemainingCount", flags);
            var scene = new GameObject("SearchGame").AddComponent<SearchGameSceneController>();

            // The four furniture give: the normal condition, 1 to 2, 2 to 3, and a default of 2.
            var furnitures = new[]
            {
                NewFurniture(new FurnitureModel(1, 5, 20, 1, null, null)),
                NewFurniture(new FurnitureModel(2, 5, 20, 1, new FurnitureModel.ConditionInfo(1, 2), null)),
                NewFurniture(new FurnitureModel(3, 5, 20, 1, new FurnitureModel.ConditionInfo(2, 3), null)),
                NewFurniture(new FurnitureModel(4, 5, 20, 2, null, null)),
            };
            // every branch: normal / other condition, counts 3..1, furniture that gives normal, the same or another one
            foreach (var (condition, count) in new[] { (1, 3), (2, 3), (2, 2), (2, 1) })
            {
                foreach (var furniture in furnitures)
                {
                    // Each pair gets a new manager, so no count is left over from an earlier case.
                    var manager = NewConditionManager(out _);
                    manager.ConditionTransition(condition);
                    // SetLastRemainingCount runs after the transition and replaces the count the
                    // transition set.
                    manager.SetLastRemainingCount(count);
                    managerField.SetValue(scene, manager);

                    int savedCondition = (int)simulateCondition.Invoke(scene, new object[] { furniture });
                    // The count simulation is given the simulated condition, not the furniture.
                    int savedCount = (int)simulateCount.Invoke(scene, new object[] { savedCondition });

                    // what SearchPhase.OnConditionTransition does once the reward animation is over
                    int next = furniture.GetChangeCondition(manager.CurrentConditionId);
                    if (manager.IsKeepCondition(next)) manager.UpdateRemaining();
                    else manager.ConditionTransition(next);

                    // For all sixteen cases, the saved pair must be the pair the manager reached.
                    Assert.Equal((manager.CurrentConditionId, manager.RemainingCount), (savedCondition, savedCount));
                }
            }
        }

        [Fact]
        public void The_reward_roll_adds_up_the_rates_of_the_current_condition_only()
        {
            EngineHost.Reset();
            var model = new FurnitureModel(1, 5, 20, 1, null, null);
            // Character 100 has a rate of 0 under condition 1, 101 has 100 under condition 2, and
            // 102 has 100 under condition 1.
            model.AddCharacterInfo(new FurnitureModel.CharacterInfo(100, 0, 1));
            model.AddCharacterInfo(new FurnitureModel.CharacterInfo(101, 100, 2));
            model.AddCharacterInfo(new FurnitureModel.CharacterInfo(102, 100, 1));
            var furniture = NewFurniture(model);

            // Under condition 1 the 0 rate never wins, so 102 is chosen. Under condition 2 only
            // 101 counts. Condition 3 has no characters, so the result is null.
            Assert.Equal(102, furniture.GetRewardCharacter(1).Id);
            Assert.Equal(101, furniture.GetRewardCharacter(2).Id);
            Assert.Null(furniture.GetRewardCharacter(3));

            // 30% + 70% cover the whole roll, so someone is always found
            var split = new FurnitureModel(2, 5, 20, 1, null, null);
            split.AddCharacterInfo(new FurnitureModel.CharacterInfo(103, 30, 1));
            split.AddCharacterInfo(new FurnitureModel.CharacterInfo(104, 70, 1));
            var splitFurniture = NewFurniture(split);
            // A fixed seed makes the 100 rolls the same on every run.
            UnityEngine.Random.InitState(1);
            var found = Enumerable.Range(0, 100).Select(_ => splitFurniture.GetRewardCharacter(1)).ToList();
            Assert.DoesNotContain(null, found);
        }

        [Fact]
        public void A_furniture_changes_the_condition_only_from_its_before_condition()
        {
            EngineHost.Reset();
            // Default condition 4, with a change from 2 to 3.
            var furniture = NewFurniture(new FurnitureModel(1, 5, 20, 4, new FurnitureModel.ConditionInfo(2, 3), null));

            Assert.Equal(3, furniture.GetChangeCondition(2));
            // from any other condition it gives its default condition
            Assert.Equal(4, furniture.GetChangeCondition(1));
            Assert.Equal(4, furniture.GetChangeCondition(3));
        }
    }
}
