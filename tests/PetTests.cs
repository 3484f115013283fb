/*
 * Tests PetData against the in-process gateway. The cases are the owned pet list with its seat and
 * evolution rules, feeding and evolving through requests, a pet pushed by the server, and another
 * player's pet room opened from his profile window. Pet builds the pet packet the server would
 * send, and GatewayTest's Connect, On, Push and Sent supply the server side. pets always reads the
 * PetData currently held by GlobalData.
 */
using System.Collections.Generic;
using CarRaceGlobal;
using NetModule;
using Xunit;

namespace Tests
{
    public class PetTests : GatewayTest
    {
        // The shipped pets: 2601 grows into 2602 from level 20; 2701 is their food.
        static PetData pets { get { return Singleton<GlobalData>.Instance.ThePetData; } }

        /// <summary>
        /// Builds a pet as the server packs it: id, level, experience toward evolving and seat
        /// place, with one skill 2611 at level 1. A place of 0 seats the pet in petSeats[0], as the
        /// first test checks.
        /// </summary>
        internal static NetPacket Pet(int id, int level, int upgradeExp = 0, int place = -1)
        {
            return GameServer.Pack(0, 0, "petId", id, "petLevel", level, "upgradeExp", upgradeExp, "showPlace", place, "petSkills",
                new List<NetPacket> { GameServer.Pack(0, 0, "skillId", 2611, "level", 1) });
        }

        [Fact]
        public void OwnedPetsArriveSeatedAndMayEvolve()
        {
            Connect();
            // The list answer 84/2 holds one pet 2601 at level 20 with 100 upgradeExp in seat 0.
            server.On(84, 1, req => new[] { GameServer.Pack(84, 2, "petList", new List<NetPacket> { Pet(2601, 20, 100, 0) }) });
            bool done = false;
            pets.ReqPets(() => done = true);
            Assert.True(Until(() => done));
            // The pet from the list is the same object placed in seat 0, and its skills come from
            // the packet's petSkills list.
            var cub = pets.GetPet(2601);
            Assert.Same(cub, pets.petSeats[0]);
            Assert.Equal(new[] { 2611 }, System.Array.ConvertAll(cub.skills, k => k.skillId));
            string msg;
            // Level 20 with 100 exp may evolve. Dropping to 99 exp fails with the not-enough-exp
            // message key, and level 19 is below the evolution level.
            Assert.True(PetData.CanPhase(cub, out msg));
            cub.upgradeExp = 99;
            Assert.False(PetData.CanPhase(cub, out msg));
            Assert.Equal("PetPhase_Not_Engouh_Exp", msg);
            cub.petLevel = 19;
            Assert.False(PetData.HavePhaseLevel(cub));
            // Pet 2602 reports no further phase level, even at level 60.
            Assert.False(PetData.HavePhaseLevel(new PetNetVo { petId = 2602, petLevel = 60 }));
        }

        [Fact]
        public void FeedingAndEvolvingChangeThePet()
        {
            Connect();
            // The pet is added straight from a packet at level 19, without a list request.
            var cub = pets.HandlePetInfo(Pet(2601, 19));
            server.On(84, 7, req => new[] { GameServer.Pack(84, 8, "result", 0, "realCount", 2, "multiply", 1, "pet", Pet(2601, 20, 100)) });
            bool? up = null;
            // The request asks for 3 of item 2701. The callback records true only if the answer's
            // realCount is 2 and it reports a level-up.
            pets.ReqFeed(cub, 2701, 3, (count, multiply, levelUp) => up = count == 2 && levelUp);
            var feed = Sent(84, 7);
            Assert.Equal(2701, feed.GetField<int>("templateId"));
            Assert.Equal(3, feed.GetField<int>("useCount"));
            Assert.True(Until(() => up != null));
            Assert.True(up);
            // The answer's pet packet updates the same object cub refers to, so its level reads 20
            // afterwards.
            Assert.Equal(20, cub.petLevel);

            server.On(84, 9, req => new[] { GameServer.Pack(84, 10, "result", 0, "pet", Pet(2602, 20)) });
            PetNetVo lion = null;
            // The phase-up answer 84/10 returns the evolved pet 2602, which the callback receives.
            pets.ReqPhaseUp(cub, vo => lion = vo);
            Assert.True(Until(() => lion != null));
            Assert.Equal(2602, lion.petId);
            // The old id is removed, so the single owned pet is the evolved one.
            Assert.False(pets.HasPet(2601));
            Assert.Single(pets.OwnedPetList);
        }

        [Fact]
        public void APetGotPushedIsAddedAndAnnounced()
        {
            Connect();
            server.On(84, 1, req => new[] { GameServer.Pack(84, 2, "petList", new List<NetPacket>()) });
            bool listed = false;
            pets.ReqPets(() => listed = true);
            Assert.True(Until(() => listed));
            int got = 0;
            // The handler receives the pushed pet's id.
            pets.OnGotNewPet += id => got = id;
            // The got-pet window (a 3D scene, not here) held back, as while boxes are opened in a row.
            pets.CanShowGotsWindow = false;
            // Push sends 84/4 without any request. The client reads it on its own schedule, which
            // is why the test waits for the handler.
            server.Push(GameServer.Pack(84, 4, "pet", Pet(2601, 1)));
            Assert.True(Until(() => got == 2601));
            Assert.True(pets.HasPet(2601));
            Assert.True(PetData.IOwnedPet(2601));
        }
    }

    public class OtherPetTests : UiTest
    {
        [Fact]
        public void AnotherPlayersPetRoomOpensFromHisProfile()
        {
            Hall();
            AnswerProfiles();
            // The other-pet request 84/13 is answered with one pet 2601 at level 5.
            Server.On(84, 13, req => new[] { GameServer.Pack(84, 14, "petList", new List<NetPacket> { PetTests.Pet(2601, 5) }) });
            // 77 is the other player's id. His profile window must show it before the pet room
            // button exists to tap.
            ScenePersonInfo.CheckAndOpenOtherRoleInfo(77);
            Assert.True(Until(() => Text("PersonInfoWindow(Clone)/lblPlayerID") == "77"));
            Tap("buttonPetRoom");
            var room = Scenes.GetScene<SceneOtherPet>(SceneId.OtherPet);
            Assert.True(Until(() => room.thePetData != null && room.thePetData.OwnedPetList.Count == 1));
            // The pet room's request carried the profile's player id as otherId.
            Assert.Equal(77, Server.Last(84, 13).GetField<int>("otherId"));
            Tap("_ButtonMyBack");
            // Going back from the room shows pet 2601 under its name from the shipped table.
            Assert.True(Until(() => Text("UnitTemplate(Clone)/item0/_LabelName") == "Cub"));
        }
    }
}
