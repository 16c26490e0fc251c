/*
 * Serializable data shapes for a user token and a user migration, each wrapping a single token
 * string one level down, under user or migration.
 */
using System;

namespace CAB.DTO
{
    /* CAB::UserToken */

    [Serializable]
    public class UserToken
    {
        public User user;

        [Serializable]
        public class User
        {
            public string token;
        }
    }

    /* CAB::UserMigration */

    [Serializable]
    public class UserMigration
    {
        public Migration migration;

        [Serializable]
        public class Migration
        {
            public string token;
        }
    }
}
