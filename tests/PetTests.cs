using System.Collections.Generic;
using CarRaceGlobal;
using NetModule;
using Xunit;

namespace Tests
{
    public class PetTests : GatewayTest
    {
        PetData pets;

        // Pets as the tables list them: 600101 grows into 600102 (one group, 12/1) from level 20; 600201 is another kind.
        void Pets()
        {
            Connect();
            Items("600101 12 1 Cub p 0 0 _ 0", "600102 12 1 Lion p 0 0 _ 0", "600201 12 2 Owl p 0 0 _ 0", "7701 4 50 Meat p 0 0 _ 0");
            const string skills = "[{\"level\":1,\"skillid\":31,\"skillup\":0},{\"level\":10,\"skillid\":32,\"skillup\":0}]";
            Table<PetCfgVo>("pet_base.bytes", "petId petStage levelLimit advancedExp nextId petSkill",
                "600101 1 20 100 600102 " + skills,
                "600102 2 60 0 0 " + skills, "600201 1 20 100 0 " + skills);
            Table<PetSkillCfgVo>("pet_skill.bytes", "skillId skillLevel", "31 1", "31 2", "32 1", "32 2");
            pets = Singleton<GlobalData>.Instance.ThePetData;
            pets.Release();
        }

        static NetPacket Pet(int id, int level, int upgradeExp = 0, int place = -1)
        {
            return GameServer.Pack(0, 0, "petId", id, "petLevel", level, "upgradeExp", upgradeExp, "showPlace", place, "petSkills",
                new List<NetPacket> { GameServer.Pack(0, 0, "skillId", 32, "level", 1), GameServer.Pack(0, 0, "skillId", 31, "level", 2) });
        }

        [Fact]
        public void OwnedPetsArriveSeatedAndMayEvolve()
        {
            Pets();
            server.On(84, 1, req => new[] { GameServer.Pack(84, 2, "petList", new List<NetPacket> { Pet(600101, 20, 100, 0) }) });
            bool done = false;
            pets.ReqPets(() => done = true);
            Assert.True(Until(() => done));
            var cub = pets.GetPet(600101);
            Assert.Same(cub, pets.petSeats[0]);
            Assert.Equal(new[] { 31, 32 }, System.Array.ConvertAll(cub.skills, k => k.skillId));
            Assert.Equal(new[] { 600201 }, pets.UnOwnedPets.ConvertAll(p => p.petId));
            string msg;
            Assert.True(PetData.CanPhase(cub, out msg));
            cub.upgradeExp = 99;
            Assert.False(PetData.CanPhase(cub, out msg));
            Assert.Equal("PetPhase_Not_Engouh_Exp", msg);
            cub.petLevel = 19;
            Assert.False(PetData.HavePhaseLevel(cub));
            Assert.False(PetData.HavePhaseLevel(new PetNetVo { petId = 600102, petLevel = 60 }));
        }

        [Fact]
        public void FeedingAndEvolvingChangeThePet()
        {
            Pets();
            var cub = pets.HandlePetInfo(Pet(600101, 19));
            server.On(84, 7, req => new[] { GameServer.Pack(84, 8, "result", 0, "realCount", 2, "multiply", 1, "pet", Pet(600101, 20, 100)) });
            bool? up = null;
            pets.ReqFeed(cub, 7701, 3, (count, multiply, levelUp) => up = count == 2 && levelUp);
            var feed = Sent(84, 7);
            Assert.Equal(7701, feed.GetField<int>("templateId"));
            Assert.Equal(3, feed.GetField<int>("useCount"));
            Assert.True(Until(() => up != null));
            Assert.True(up);
            Assert.Equal(20, cub.petLevel);

            server.On(84, 9, req => new[] { GameServer.Pack(84, 10, "result", 0, "pet", Pet(600102, 20)) });
            PetNetVo lion = null;
            pets.ReqPhaseUp(cub, vo => lion = vo);
            Assert.True(Until(() => lion != null));
            Assert.Equal(600102, lion.petId);
            Assert.False(pets.HasPet(600101));
            Assert.Single(pets.OwnedPetList);
        }

        [Fact]
        public void APetGotPushedIsAddedAndAnnounced()
        {
            Pets();
            server.On(84, 1, req => new[] { GameServer.Pack(84, 2, "petList", new List<NetPacket>()) });
            bool listed = false;
            pets.ReqPets(() => listed = true);
            Assert.True(Until(() => listed));
            int got = 0;
            pets.OnGotNewPet += id => got = id;
            // The got-pet window (a 3D scene, not here) held back, as while boxes are opened in a row.
            pets.CanShowGotsWindow = false;
            server.Push(GameServer.Pack(84, 4, "pet", Pet(600201, 1)));
            Assert.True(Until(() => got == 600201));
            Assert.True(pets.HasPet(600201));
            Assert.True(PetData.IOwnedPet(600201));
        }
    }
}
