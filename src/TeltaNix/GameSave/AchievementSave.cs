/*
 * Per-achievement save record whose public fields are serialized with the save.
 */
namespace TeltaNix.GameSave {
    [System.Serializable]
    public class AchievementSave {
        public string id;
        public int progress;
        public int unlocks;
        public int claims;

        /// <summary>
        /// Only id is set here; progress, unlocks and claims start at zero.
        /// </summary>
        public AchievementSave(string id) {
            this.id = id;
        }
    }
}
