/*
 * Holds a migration token, fixed at construction, behind IMigrationInfo.
 */
namespace Network
{
    public class MigrationInfo : IMigrationInfo
    {
        public MigrationInfo(string migrationToken)
        {
            this.migrationToken = migrationToken;
        }

        public string migrationToken { get; private set; }
    }
}
