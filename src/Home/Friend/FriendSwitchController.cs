/*
 * Picks and builds the list controller for each friend tab. GetFactory maps a controller type to a
 * factory. CreateController instantiates that factory's prefab from Resources at its ResourcePath
 * and returns it as IFriendListController. Follow and follower share one prefab, and the search
 * factory uses its own.
 */
using System;
using UnityEngine;

namespace Home.Friend
{
    public abstract class FriendControllerFactory
    {
        public static FriendControllerFactory GetFactory(FriendTopContainer.FriendControllerType controllerType)
        {
            switch (controllerType)
            {
                case FriendTopContainer.FriendControllerType.Follow:
                    return new FollowControllerFactory();
                case FriendTopContainer.FriendControllerType.Follower:
                    return new FollowerControllerFactory();
                // Any type other than Follow or Follower gets the search factory.
                default:
                    return new SearchControllerFactory();
            }
        }

        public IFriendListController CreateController()
        {
            return Create();
        }

        protected abstract IFriendListController Create();
        protected abstract string ResourcePath
        {
            get;
        }
    }

    public class FollowControllerFactory : FriendControllerFactory
    {
        protected override string ResourcePath => "FriendModuleContainer";

        protected override IFriendListController Create()
        {
            // Loads the prefab at ResourcePath as a FriendListBaseController, then returns a clone
            // of it through the interface.
            IFriendListController controller = UnityEngine.Object.Instantiate(Resources.Load<FriendListBaseController>(ResourcePath));
            if (controller == null)
            {
                Debug.LogError("Not found FollowController");
            }
            return controller;
        }
    }

    public class FollowerControllerFactory : FriendControllerFactory
    {
        /// <summary>
        /// Same prefab path as the follow factory, so both tabs build the same controller type.
        /// </summary>
        protected override string ResourcePath => "FriendModuleContainer";

        protected override IFriendListController Create()
        {
            IFriendListController controller = UnityEngine.Object.Instantiate(Resources.Load<FriendListBaseController>(ResourcePath));
            if (controller == null)
            {
                Debug.LogError("Not found FollowController");
            }
            return controller;
        }
    }

    public class SearchControllerFactory : FriendControllerFactory
    {
        /// <summary>
        /// The only factory that uses the search prefab.
        /// </summary>
        protected override string ResourcePath => "FriendSearchModuleContainer";

        protected override IFriendListController Create()
        {
            IFriendListController controller = UnityEngine.Object.Instantiate(Resources.Load<FriendListBaseController>(ResourcePath));
            if (controller == null)
            {
                Debug.LogError("Not found SearchController");
            }
            return controller;
        }
    }
}
