/*
 * Defines the serializable records that bridge results and errors are parsed into from JSON or
 * passed along as. These are a general error carrying a domain, code and message, a purchase error
 * that copies an Error and adds tid, product and Game Center signature records, and a
 * user-migration wrapper. Their public fields let JsonParser fill them from JSON bodies. Error
 * doubles as the base type, so purchase calls can receive PurchaseError wherever an Error-derived
 * type is expected.
 */
using System;

namespace CAB.DTO
{
    /* Error */

    [Serializable]
    public class Error
    {
        public string domain;
        public int code;
        public string message;

        public Error()
        {
        }

        public Error(int code, string domain, string message)
        {
            this.domain = domain;
            this.code = code;
            this.message = message;
        }

        /// <summary>
        /// Errors raised on the device, such as the missing-settings case in SybeVik.Init, use this
        /// overload, which stamps Domain.Localhost ("localhost") as the domain.
        /// </summary>
        public Error(int code, string message) : this(code, Domain.Localhost, message)
        {
        }

        public static class Domain
        {
            public static readonly string Localhost = "localhost";
        }
    }

    /* CAB::GameCenterUserSignature */

    [Serializable]
    public struct GameCenterUserSignature
    {
        public string playerId;
        public ulong timestamp;
        public string signature;
        public string salt;
        public string publicKeyUrl;

        public GameCenterUserSignature(string playerId, ulong timestamp, string signature, string salt, string publicKeyUrl)
        {
            this.playerId = playerId;
            this.timestamp = timestamp;
            this.signature = signature;
            this.salt = salt;
            this.publicKeyUrl = publicKeyUrl;
        }
    }

    /* CAB::Product */

    [Serializable]
    public class Product
    {
        public string productId;
        public int paidAmount;
        public int earnedAmount;
        public int additionalAmount;
        public int priceJPY;
        public string title;
        public int price;
        public string priceString;
        public string description;
    }

    /* CAB::PurchaseError */

    [Serializable]
    public class PurchaseError : Error
    {
        public string tid;
        public string purchaseData;

        public PurchaseError()
        {
        }

        /// <summary>
        /// Copies domain, code and message field by field from err. purchaseData is left null.
        /// </summary>
        public PurchaseError(Error err, string tid)
        {
            domain = err.domain;
            code = err.code;
            message = err.message;
            this.tid = tid;
        }
    }

    // UserMigration
    [Serializable]
    public class UserMigrationWithUid
    {
        //ユーザー情報
        public User user;
        //引継ぎ情報
        public Migration migration;

        /// <summary>
        /// These nested classes mirror a JSON shape of user.uid and migration.token. GetUserIdHash
        /// reads only user.uid.
        /// </summary>
        [Serializable]
        public class User
        {
            public string uid;
        }
        [Serializable]
        public class Migration
        {
            public string token;
        }
    }
}
