/*
 * Plays the Collection scene through text commands to Player and checks the result in
 * Player.Screen() text or in objects found by path with EngineHost.Find. Every test first calls
 * StartInBook, which creates a user on TestServer, posts one search result for each find, and then
 * starts the player with that user's prefs. The asserts then cover the owned count, the card
 * colours, the room filter, the completion modal, the details modal with its size buttons, and how
 * the rumour modal responds to each ad outcome.
 */
using System;
using System.Linq;
using System.Text.Json;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace ToyBox.Tests
{
    /// <summary>The Collection scene (the book), played through the player's commands against the server stand-in.</summary>
    public class CollectionTests
    {
        /// <summary>
        /// Each card in the book is a child of this object, so its childCount is the number of
        /// cards shown.
        /// </summary>
        const string Content = "Canvas/SafeArea/ScrollView/Viewport/Content";
        // The cards all share one name: the n-th shown is Card + "#n".
        const string Card = Content + "/NodeController(Clone)";

        // A returning player who found these characters (id, size in mm), logged in at the title and in the book.
        static void StartInBook(params (int id, int size)[] finds)
        {
            // The second element of the tuple is not used; only the prefs and the auth token are
            // needed.
            var (prefs, _, token) = TestServer.NewUser();
            foreach (var (id, size) in finds)
                TestServer.Post("search/searchresult", JsonSerializer.Serialize(new { auth_token = token, stage_id = id / 100, chara_id = id, chara_size = size }));

            TestServer.StartPlayer(prefs);
            // The first wait runs on the title screen before the test switches to the book, and
            // the second lets the book fill before any test asserts.
            Player.Execute("wait 5");
            Player.Execute("scene Collection");
            Player.Execute("wait 2");
        }

        [Fact]
        public void The_book_shows_owned_cards_in_colour_and_a_room_filter_toggles_back_to_all()
        {
            // The stage_id sent is id / 100, so character 100 posts stage 1 and character 207
            // posts stage 2, which gives two owned out of 28.
            StartInBook((100, 40), (207, 60));
            Assert.Contains("Canvas/SafeArea/CompText \"2/28\"", Player.Screen());
            Assert.Equal(28, EngineHost.Find(Content).transform.childCount);
            // Cards are in id order, so the first card is 100 (owned, default material) and the
            // second is 101 (not found, silhouette).
            Assert.Equal("Default UI Material", EngineHost.Find(Card + "/CharaImage").GetComponent<Image>().material.name); // 100 owned
            Assert.Equal("Silhouette", EngineHost.Find(Card + "#2/CharaImage").GetComponent<Image>().material.name);     // 101 missing
            // The completion button stays hidden until all 28 are owned.
            Assert.DoesNotContain("CompButton", Player.Screen());

            // The filter leaves 7 cards, and 207 is the only owned one among them, which gives
            // "1/7"; 100 falls outside it.
            Player.Execute("tap Canvas/SafeArea/Filters/ChildrensRoomButton");
            Assert.Contains("Canvas/SafeArea/CompText \"1/7\"", Player.Screen());
            Assert.Equal(7, EngineHost.Find(Content).transform.childCount);
            Assert.Contains(Card + "/CharaImage image:chara_207", Player.Screen());
            Assert.DoesNotContain("chara_100", Player.Screen());

            // A second tap on the same filter button clears it and brings back all 28 cards.
            Player.Execute("tap Canvas/SafeArea/Filters/ChildrensRoomButton");
            Assert.Contains("Canvas/SafeArea/CompText \"2/28\"", Player.Screen());
            Assert.Equal(28, EngineHost.Find(Content).transform.childCount);
        }

        [Fact]
        public void Owning_all_28_shows_the_completion_button_which_opens_the_completion_modal()
        {
            // Seven ids from each of 100, 207, 314 and 421 give 28 ids (100–106, 207–213, 314–320,
            // 421–427), each found at 40 mm.
            StartInBook(new[] { 100, 207, 314, 421 }.SelectMany(first => Enumerable.Range(first, 7)).Select(id => (id, 40)).ToArray());
            Assert.Contains("Canvas/SafeArea/CompText \"28/28\"", Player.Screen());
            Player.Execute("tap Canvas/SafeArea/CompButton");
            Assert.Contains("CompModal(Clone)/Panel/CompImage image:collection_complete", Player.Screen());
            Player.Execute("tap CompModal(Clone)/Panel/CloseButton");
            Assert.DoesNotContain("CompModal", Player.Screen());
        }

        [Fact]
        public void An_owned_card_shows_its_details_and_the_size_buttons_resize_the_picture()
        {
            // Finding character 100 twice, at 30 mm and at 80 mm, gives a stock of 2 and two sizes
            // the buttons can step between.
            StartInBook((100, 30), (100, 80));
            Player.Execute("tap " + Card);
            var screen = Player.Screen();
            Assert.Contains("CharaDatailsModal(Clone)/Panel/CharaName \"クッションほこるん\"", screen);
            Assert.Contains("CharaDatailsModal(Clone)/Panel/RoomName \"リビング\"", screen);
            Assert.Contains("CharaDatailsModal(Clone)/Panel/StockNum \"2\"", screen);
            Assert.Contains("CharaDatailsModal(Clone)/Panel/Description \"ソファのクッションのすきまで育った", screen);
            Assert.Contains("CharaDatailsModal(Clone)/Panel/Rarity/Star1/On", screen);
            Assert.Contains("CharaDatailsModal(Clone)/Panel/Rarity/Star2/Off", screen);
            var picture = EngineHost.Find("CharaDatailsModal(Clone)/Panel/CharaImage").GetComponent<RectTransform>();

            Player.Execute("tap CharaDatailsModal(Clone)/Panel/BigSizeButton");
            Assert.Contains("CharaDatailsModal(Clone)/Panel/CharaSize \"80mm\"", Player.Screen());
            // The width is 414.8 × size in metres + 46, so 80 mm gives 414.8 × 0.8 + 46 = 377.84
            // and 30 mm gives 124.44 + 46 = 170.44, compared to 3 decimals.
            Assert.Equal(414.8f * 0.8f + 46f, picture.sizeDelta.x, 3);
            Player.Execute("tap CharaDatailsModal(Clone)/Panel/SmallSizeButton");
            Assert.Contains("CharaDatailsModal(Clone)/Panel/CharaSize \"30mm\"", Player.Screen());
            Assert.Equal(414.8f * 0.3f + 46f, picture.sizeDelta.x, 3);
            // Stepping below the smallest found size gives an empty size label and a fixed width
            // of 256.
            Player.Execute("tap CharaDatailsModal(Clone)/Panel/SmallSizeButton");
            Assert.Contains("CharaDatailsModal(Clone)/Panel/CharaSize \"\"", Player.Screen());
            Assert.Equal(256f, picture.sizeDelta.x);

            Player.Execute("tap CharaDatailsModal(Clone)/Panel/CloseButton");
            Assert.DoesNotContain("CharaDatailsModal", Player.Screen());
        }

        [Fact]
        public void A_missing_card_asks_for_the_ad_and_shows_its_rumour_only_after_a_finished_ad()
        {
            // No finds, so every card is missing and tapping one opens the rumour offer, not the
            // details.
            StartInBook();
            Player.Execute("tap " + Card + "#3"); // 102: its rumour needs an ad
            Assert.Contains("RumorInfoModal(Clone)/Panel/Title \"広告をみる？\"", Player.Screen());

            // Each ads command comes before the YES tap, so it sets the outcome of the ad that tap
            // plays.
            Player.Execute("ads Skipped");
            Player.Execute("tap RumorInfoModal(Clone)/Panel/YesButton");
            var screen = Player.Screen();
            Assert.Contains("CommonMessageModal(Clone)/Panel/Message \"広告が中断されました。", screen);
            // A skipped ad closes the offer without opening the rumour, so the same card can be
            // tapped again for the next case.
            Assert.DoesNotContain("RumorInfoModal", screen);
            Assert.DoesNotContain("RumorModal(Clone)", screen);
            Player.Execute("tap CommonMessageModal(Clone)/Panel/CloseButton");

            Player.Execute("ads Failed");
            Player.Execute("tap " + Card + "#3");
            Player.Execute("tap RumorInfoModal(Clone)/Panel/YesButton");
            Assert.Contains("CommonMessageModal(Clone)/Panel/Message \"広告エラーが発生しました。", Player.Screen());
            Player.Execute("tap CommonMessageModal(Clone)/Panel/CloseButton");

            Player.Execute("ads Finished");
            Player.Execute("tap " + Card + "#3");
            Player.Execute("tap RumorInfoModal(Clone)/Panel/YesButton");
            screen = Player.Screen();
            Assert.Contains("RumorModal(Clone)/Panel/Tips1 \"リビングのどこかにいるらしい。\"", screen);
            Assert.Contains("RumorModal(Clone)/Panel/Tips2 \"レア度2のほこるんだよ。\"", screen);
            Assert.Contains("RumorModal(Clone)/Panel/Warning image:rumor_warning", screen);
            Assert.Contains("RumorModal(Clone)/Panel/Rarity/Star2/On", screen);
        }
    }
}
