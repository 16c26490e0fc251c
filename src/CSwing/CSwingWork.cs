/*
 * Simulates swinging bone chains with a position-based spring step and sphere/capsule collisions,
 * then writes the result back to the bones as rotations. UpdateBoneList must run first. It wraps
 * the input bones into work objects, splits dynamic bones into groups at each change of their
 * order value, links each bone to its parent and first child by transform, and builds chain
 * capsules between bones. Each frame, UpdateTransform updates static bones, then for each group
 * integrates tip positions, pushes them out of static colliders, updates the chain links stored
 * one group later, and only then turns positions into rotations. Breast bones are integrated last,
 * without collision; ResetForce snaps everything back to rest, and UpdateCollider refreshes radii
 * and lengths.
 */
using UnityEngine;
using System.Collections.Generic;

namespace CSwing {
    /// <summary>
    /// Holds the work bones built by UpdateBoneList; within this class the lists are filled only
    /// there and then read by the per-frame methods.
    /// </summary>
    public class CSwingWork {
        //first order is dynamic list
        private List<List<CSwingWorkDynamicBone>> _dynamicOrderList;
        //second order is chain list
        private List<List<CSwingWorkChainBone>> _chainOrderList;
        /// <summary>
        /// Static bones whose colliders are tested against every dynamic and chain bone of this
        /// instance; the wholeStaticList given to UpdateTransform is tested in addition.
        /// </summary>
        private List<CSwingWorkStaticBone> _staticList;
        /// <summary>
        /// Breast bones are integrated after all dynamic groups and are never collision-tested.
        /// </summary>
        private List<CSwingWorkBreastBone> _breastList;

        public CSwingWork() {
            _dynamicOrderList = new List<List<CSwingWorkDynamicBone>>();
            _chainOrderList = new List<List<CSwingWorkChainBone>>();
            _staticList = new List<CSwingWorkStaticBone>();
            _breastList = new List<CSwingWorkBreastBone>();
        }

        /// <summary>
        /// Puts every bone back to its rest pose with zero velocity. Once the first pass is done,
        /// chains whose ends lie in a later group already read rest positions. The second pass goes
        /// group by group and rebuilds the chains stored at the next index, in the same order
        /// UpdateTransform uses.
        /// </summary>
        public void ResetForce() {
            for (int orderCount = 0; orderCount < _dynamicOrderList.Count; orderCount++)
            {
                for (int boneCount = 0; boneCount < _dynamicOrderList[orderCount].Count; boneCount++)
                {
                    _dynamicOrderList[orderCount][boneCount].ResetForce();
                }
            }

            for (int orderCount = 0; orderCount < _dynamicOrderList.Count; orderCount++)
            {
                for (int boneCount = 0; boneCount < _dynamicOrderList[orderCount].Count; boneCount++)
                {
                    _dynamicOrderList[orderCount][boneCount].ResetForce();
                }

                if (CSwingManager.Instance.useChain) {
                    // The chain list has one entry per group, so this bound keeps order+1 inside
                    // it; chains stored at index 0 are never rebuilt by this loop.
                    if (orderCount < _chainOrderList.Count - 1) {
                        for (int boneCount = 0; boneCount < _chainOrderList[orderCount + 1].Count; boneCount++) {
                            CSwingWorkChainBone chainBone = _chainOrderList[orderCount + 1][boneCount];
                            chainBone.UpdateChain();
                        }
                    }
                }
            }

            for (int count = 0; count < _staticList.Count; count++)
            {
                _staticList[count].UpdateStatic();
            }

            for (int count = 0; count < _breastList.Count; count++)
            {
                _breastList[count].ResetForce();
            }
        }

        /// <summary>
        /// Rebuilds all work bones from scratch. dynamicBone should be sorted by order, because a
        /// new group starts whenever order differs from the previous entry: orders 0,0,1,1 give two
        /// groups, while 0,1,0 gives three. The loops use the group index, not the order value.
        /// Each transform may appear only once, since Dictionary.Add throws on a duplicate key.
        /// </summary>
        public void UpdateBoneList(List<CSwingDynamicBone> dynamicBone, List<CSwingStaticBone> staticBone, List<CSwingBreastBone> breastBone) {
            
            for (int i = 0 ; i < _dynamicOrderList.Count ; i++)
            {
                if(_dynamicOrderList[i] != null) {
                    for (int j = 0; j < _dynamicOrderList[i].Count; j++) {
                        _dynamicOrderList[i][j] = null;
                    }
                    _dynamicOrderList[i].Clear();
                    _dynamicOrderList[i] = null;
                }
            }
            _dynamicOrderList.Clear();

            for (int i = 0 ; i < _staticList.Count ; i++)
            {
                _staticList[i] = null;
            }
            _staticList.Clear();

            for (int i = 0 ; i < _breastList.Count ; i++)
            {
                _breastList[i] = null;
            }
            _breastList.Clear();

            // Refilled below with one list per dynamic group, so the chain and dynamic lists stay
            // index-aligned.
            _chainOrderList.Clear();

            // parentDic maps a parent transform to the first work bone found under it, which later
            // becomes that parent's childBone; allDic maps each dynamic bone's own transform to
            // its work bone.
            Dictionary<Transform, CSwingWorkDynamicBone> parentDic = new Dictionary<Transform, CSwingWorkDynamicBone>(dynamicBone.Count);
            Dictionary<Transform, CSwingWorkDynamicBone> allDic = new Dictionary<Transform, CSwingWorkDynamicBone>(dynamicBone.Count);
            // Keys built from the identities of a dynamic bone and a chain, used to add each
            // bone/chain pair once.
            HashSet<int> chainHash = new HashSet<int>();

            // Starts at -1 so the first bone opens the first group whenever its order differs from
            // -1.
            int orderCount = -1;
            for (int i = 0; i < dynamicBone.Count; i++) {
                int order = dynamicBone[i].order;

                if (orderCount != order)
                {
                    _dynamicOrderList.Add(new List<CSwingWorkDynamicBone>());
                    _chainOrderList.Add(new List<CSwingWorkChainBone>());
                    orderCount = order;
                }

                CSwingWorkDynamicBone workBone = new CSwingWorkDynamicBone(dynamicBone[i]);
                Transform pt = dynamicBone[i].transform.parent;
                if (pt != null)
                {
                    // A second child under the same parent does not replace the first entry. The
                    // error is logged only when that parent is itself a dynamic bone already added
                    // to allDic.
                    if (parentDic.ContainsKey(pt))
                    {
                        if (allDic.ContainsKey(pt))
                        {
                            Debug.LogError("複数の子を持っているため親子関係が破綻しています: bone-" + workBone.transform.name);
                        }
                    }
                    else 
                    {
                        parentDic.Add(pt, workBone);
                    }
                }
                allDic.Add(workBone.transform, workBone);

                _dynamicOrderList[_dynamicOrderList.Count - 1].Add(workBone);
            }

            // Linking waits until every bone is in the dictionaries, because a child may come
            // later in the input than its parent.
            for (int i = 0; i < _dynamicOrderList.Count; i++) 
            {
                for (int j = 0; j < _dynamicOrderList[i].Count; j++) 
                {
                    CSwingWorkDynamicBone workBone = _dynamicOrderList[i][j];

                    CSwingWorkDynamicBone child = null;
                    CSwingWorkDynamicBone parent = null;
                    // child is the first bone registered under this transform, and parent is the
                    // work bone of this transform's parent; either stays null if there is none.
                    // Example: with bone A and its child B, A gets child B and no parent, while B
                    // gets parent A and no child, so B is a leaf.
                    parentDic.TryGetValue(workBone.transform, out child);
                    allDic.TryGetValue(workBone.transform.parent, out parent);

                    workBone.InitializeDynamicBone(child, parent, workBone.transform.parent);
                }
            }

            for (int i = 0; i < _dynamicOrderList.Count; i++) 
            {
                for (int j = 0; j < _dynamicOrderList[i].Count; j++) 
                {
                    CSwingWorkDynamicBone newDynamicBone = _dynamicOrderList[i][j];
                    if (newDynamicBone == null) 
                    {
                        continue;
                    }

                    CSwingDynamicBone dynamicBone2 = newDynamicBone.dynamicBone;
                    // Identity key of this dynamic bone; XOR with the chain's key below names the
                    // pair for de-duplication.
                    int hash = dynamicBone2.GetInstanceID() ^ dynamicBone2.name.GetHashCode();
                    for (int k = 0; k < dynamicBone2.chainList.Count; k++) 
                    {
                        CSwingChain chain = dynamicBone2.chainList[k];
                        // Entries without a target bone or with zero radius produce no capsule.
                        if (chain == null || chain.bone == null || chain.radius == 0) 
                        {
                            continue;
                        }

                        int chainInstanceHash = chain.GetInstanceID() ^ chain.name.GetHashCode();
                        CSwingWorkDynamicBone bone1 = null;
                        CSwingWorkDynamicBone bone2 = null;

                        // HashSet.Add returns false when the key is already present, so a repeated
                        // pair is skipped.
                        if (!chainHash.Add(hash ^ chainInstanceHash)) 
                        {
                            continue;
                        }
                        // Both ends must be dynamic bones of this rig; a chain pointing at any
                        // other bone is ignored.
                        if (!allDic.TryGetValue(dynamicBone2.transform, out bone1)) 
                        {
                            continue;
                        }
                        if (!allDic.TryGetValue(chain.bone.transform, out bone2)) 
                        {
                            continue;
                        }

                        CSwingWorkChainBone newChainBone = new CSwingWorkChainBone(bone1, bone2, chain);
                        // Stored in the group of the bone that owns the chain entry;
                        // UpdateTransform processes it right after the preceding group.
                        _chainOrderList[i].Add(newChainBone);
                    }
                }
            }

            // Static and breast bones are initialized as they are wrapped, and their input order
            // is kept.
            for (int i = 0; i < staticBone.Count; i++) 
            {
                CSwingWorkStaticBone sb = new CSwingWorkStaticBone(staticBone[i]);
                sb.InitializeStaticBone();
                _staticList.Add(sb);
            }

            for (int i = 0; i < breastBone.Count; i++) 
            {
                CSwingWorkBreastBone sb = new CSwingWorkBreastBone(breastBone[i]);
                sb.InitializeBreastBone();
                _breastList.Add(sb);
            }
        }

        /// <summary>
        /// Advances the simulation one step. Within each group, all bones integrate and collide
        /// before any ApplyDynamic runs, so collisions see the whole group's new tips while
        /// rotations are still at rest. ApplyDynamic then writes transform.rotation, which later
        /// groups read back when they take their own transform.rotation.
        /// </summary>
        public void UpdateTransform(IList<CSwingWorkStaticBone> wholeStaticList) {
            // Static bones are updated before any collision test of this step.
            for (int i = 0; i < _staticList.Count; i++) 
            {
                _staticList[i].UpdateStatic();
            }

            // One collision record is reused for every test; its data is meaningful only right
            // after a test returns true.
            CSwingCollision collision = new CSwingCollision();
            
            for (int order = 0; order < _dynamicOrderList.Count; order++) 
            {
                List<CSwingWorkDynamicBone> boneList = _dynamicOrderList[order];

                for (int i = 0; i < boneList.Count; ++i)
                {
                    CSwingWorkDynamicBone bone = boneList[i];
                    // False means a leaf or a non-dynamic bone that only copied its transform
                    // pose. Such a bone is neither collided nor hit-flagged, but ApplyDynamic
                    // below still runs for it.
                    if (!bone.UpdateDynamic()) 
                    {
                       continue;
                    }
                    
                    // On a hit, the tip moves to the averaged contact point and is then pulled
                    // back to bone length by UpdateDynamicPosition.
                    if (CheckDynamicCollision(bone, ref collision, true, wholeStaticList)) 
                    {
                        bone.UpdateDynamicCollision(collision);
                        bone.SetHitFlag(true);
                    }
                    else 
                    {
                        bone.SetHitFlag(false);
                    }
                }

                if (CSwingManager.Instance.useChain) {
                    // Chains are collided without parent validation; a hit shifts both of their
                    // ends sideways.
                    if (order < _chainOrderList.Count - 1) {
                        for (int i = 0; i < _chainOrderList[order + 1].Count; i++) {
                            CSwingWorkChainBone chainBone = _chainOrderList[order + 1][i];
                            chainBone.UpdateChain();

                            if (CheckDynamicCollision(chainBone, ref collision, false, wholeStaticList)) 
                            {
                                chainBone.UpdateChainCollision(collision);
                                chainBone.isHit = true;
                            }
                            else 
                            {
                                chainBone.isHit = false;
                            }
                        }
                    }
                }

                // Rotations are applied only after this group's chains are resolved, because
                // UpdateChainCollision may have moved tips of bones in this group.
                for (int i = 0; i < boneList.Count; ++i) {
                    CSwingWorkDynamicBone bone = boneList[i];
                    bone.ApplyDynamic();
                }
            }

            // Breast bones run after all groups, with no collision test and no chain.
            for (int i = 0; i < _breastList.Count; ++i) {
                _breastList[i].UpdateDynamic();
                _breastList[i].ApplyDynamic();
            }
        }

        /// <summary>
        /// Tests the bone against this rig's statics, then against wholeStaticList, and merges all
        /// hits into one: position is the mean of the contact points and normal is the normalized
        /// sum of the normals. Example: hits at (0,1,0) and (0,3,0) with normals (0,1,0) and
        /// (1,0,0) give position (0,2,0) and normal about (0.71,0.71,0). When validation rejects
        /// the hit, collision still holds the merged result.
        /// </summary>
        private bool CheckDynamicCollision(CSwingWorkDynamicBone bone, ref CSwingCollision collision, bool useValidation, IList<CSwingWorkStaticBone> wholeStaticList)
        {
            Vector3 position = Vector3.zero;
            Vector3 normal = Vector3.zero;
            int colliderCount = 0;
            float averagingScale = 0.0f;
            int i;
            for (i = 0; i < _staticList.Count; ++i)
            {
                if (CheckCollision(bone, _staticList[i], ref collision))
                {
                    averagingScale += (collision.position - bone.position).magnitude;
                    position += collision.position;
                    normal += collision.normal;
                    colliderCount++;
                }
            }

            for (i = 0; i < wholeStaticList.Count; ++i)
            {
                if (CheckCollision(bone, wholeStaticList[i], ref collision))
                {
                    averagingScale += (collision.position - bone.position).magnitude;
                    position += collision.position;
                    normal += collision.normal;
                    colliderCount++;
                }
            }

            // With no hits, collision keeps whatever it held before.
            if (colliderCount == 0)
            {
                return false;
            }

            averagingScale /= (float)colliderCount;
            position /= (float)colliderCount;
            // Opposing normals can cancel out; Vector3.Normalize then yields a zero vector.
            normal.Normalize();

            collision.position = position;
            collision.normal = normal;

            // Only dynamic bones pass useValidation. Example: with radius 0.1 and the parent's
            // simulated tip 0.05 from the contact point, 0.0025 < 0.01, so the hit is discarded.
            if (useValidation)
            {
                // 親ボーンが近すぎたらダメにし、他を引っ張らせる
                if (bone.collisionType == CSwingCollisionType.CAPSULE || bone.collisionType == CSwingCollisionType.LINE) 
                {
                    if (bone.parentBone != null) 
                    {
                        if ((bone.parentBone.position - collision.position).sqrMagnitude < bone.capsuleCollider.radius * bone.capsuleCollider.radius) 
                        {
                            return false;
                        }
                    }
                }
            }

            return true;
        }


        /// <summary>
        /// Runs the broad phase first, then the narrow test chosen by both types; CAPSULE and LINE
        /// targets share the capsule test. Only SPHERE and LINE are handled on the from side, so a
        /// from bone of type CAPSULE returns false here.
        /// </summary>
        private bool CheckCollision(CSwingWorkBone from, CSwingWorkBone target, ref CSwingCollision collision)
        {
            bool checkFast = CheckFastCollision(from, target);
            if (!checkFast)
            {
                return false;
            }

            switch (from.collisionType)
            {
                case CSwingCollisionType.SPHERE: {
                    switch (target.collisionType)
                    {
                        case CSwingCollisionType.SPHERE: {
                            if (ProcessSphereToSphere(from.sphereCollider, target.sphereCollider, ref collision)) 
                            {
                                return true;
                            }
                            break;
                        }

                        case CSwingCollisionType.CAPSULE: 
                        case CSwingCollisionType.LINE: {
                            if (ProcessSphereToCapsule(from.sphereCollider, target.capsuleCollider, ref collision))
                            {
                                return true;
                            }
                            break;
                        }
                    }
                    break;
                }

                case CSwingCollisionType.LINE: 
                {
                    switch (target.collisionType)
                    {
                        case CSwingCollisionType.SPHERE: 
                        {
                            if (ProcessCapsuleToSphere(from.capsuleCollider, target.sphereCollider, ref collision))
                            {
                                return true;
                            }
                            break;
                        }

                        case CSwingCollisionType.CAPSULE: 
                        case CSwingCollisionType.LINE: 
                        {
                            if (ProcessCapsuleToCapsule(from.capsuleCollider, target.capsuleCollider, ref collision))
                            {
                                return true;
                            }
                            break;
                        }
                    }
                    break;
                }
            }

            return false;
        }
        
        /// <summary>
        /// Bounding-sphere test on the two fast-hit spheres; touching counts as overlap. Example:
        /// centers 2 apart with radii 1.1 and 1.0 pass, since 4 ≤ 4.41.
        /// </summary>
        private bool CheckFastCollision(CSwingWorkBone fromBone, CSwingWorkBone targetBone) 
        {
            Vector3 vec = fromBone.fastHitPosition - targetBone.fastHitPosition;
            float radius = fromBone.fastHitRadius + targetBone.fastHitRadius;
            if (vec.sqrMagnitude > radius * radius) 
            {
                return false;
            }
            return true;
        }

        private bool ProcessSphereToSphere(CSwingSphereCollider fromCollider, CSwingSphereCollider targetCollider, ref CSwingCollision collision) 
        {
            if (CollisionSphereSphere(fromCollider, targetCollider, ref collision))
            {
                return true;
            }
            return false;
        }

        private bool ProcessSphereToCapsule(CSwingSphereCollider fromCollider, CSwingCapsuleCollider targetCollider, ref CSwingCollision collision) 
        {
            if (CollisionSphereCapsule(fromCollider, targetCollider, ref collision, false)) 
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Here the capsule is the moving side, so invert makes the normal point from the sphere
        /// toward the capsule and measures the contact from the sphere center.
        /// </summary>
        private bool ProcessCapsuleToSphere(CSwingCapsuleCollider fromCollider, CSwingSphereCollider targetCollider, ref CSwingCollision collision) 
        {
            if (CollisionSphereCapsule(targetCollider, fromCollider, ref collision, true)) 
            {
                return true;
            }
            return false;
        }

        private bool ProcessCapsuleToCapsule(CSwingCapsuleCollider fromCollider, CSwingCapsuleCollider targetCollider, ref CSwingCollision collision) 
        {
            if (CollisionCapsuleCapsule(fromCollider, targetCollider, ref collision)) 
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// The normal points from B to A, and position is where A's center would just touch B.
        /// Example: A at (0,0.5,0), B at the origin, radii 0.5 each: squared distance 0.25 ≤ 1,
        /// normal (0,1,0), position (0,1,0). Coincident centers give a zero normal and put position
        /// at B's center.
        /// </summary>
        private bool CollisionSphereSphere(CSwingSphereCollider sphereA, CSwingSphereCollider sphereB, ref CSwingCollision collision) 
        {
            Vector3 vec = sphereA.position - sphereB.position;
            float distance = vec.sqrMagnitude;
            float radius = sphereA.radius + sphereB.radius;
            bool collided = distance <= (radius * radius);

            if (collided)
            {
                float sqrt = Mathf.Sqrt(distance);
                Vector3 normal = Vector3.zero;

                if (sqrt > CSwingManager.EPSILON)
                {
                    normal = vec / sqrt;
                }
                collision.normal = normal;
                collision.position = sphereB.position + normal * radius;
            }

            return collided;
        }

        /// <summary>
        /// Clamps the projection of the sphere center onto the capsule segment to find the nearest
        /// axis point, then tests it like two spheres. Example: segment (0,0,0)-(2,0,0), sphere at
        /// (1,1,0), radius sum 1.5: a projection of 2 out of 4 gives t 0.5 and nearest point
        /// (1,0,0); squared distance 1 ≤ 2.25, normal (0,1,0), position (1,1.5,0).
        /// </summary>
        private bool CollisionSphereCapsule(CSwingSphereCollider sphereCollider, CSwingCapsuleCollider capsuleCollider, ref CSwingCollision collision, bool invert)
        {
            Vector3 capsuleDir = capsuleCollider.endPosition - capsuleCollider.startPosition;
            
            Vector3 nearestPoint;
            float dot = Vector3.Dot(sphereCollider.position - capsuleCollider.startPosition, capsuleDir);
            // A projection before the start, or a zero-length segment, clamps to the start point.
            if (dot <= 0)
            {
                dot = 0;
                nearestPoint = capsuleCollider.startPosition;
            }
            else 
            {
                float opposit = Vector3.Dot(capsuleDir, capsuleDir);
                if (dot >= opposit)
                {
                    dot = 1;
                    nearestPoint = capsuleCollider.endPosition;
                }
                else 
                {
                    dot /= opposit;
                    nearestPoint = capsuleCollider.startPosition + (dot * capsuleDir);    
                }
            }

            float radius = sphereCollider.radius + capsuleCollider.radius;
            // Without invert, the sphere is pushed away from the axis point; with invert, the axis
            // point is pushed away from the sphere, so position is measured from the sphere
            // center.
            Vector3 collisionBaseVec = invert ? (nearestPoint - sphereCollider.position) : (sphereCollider.position - nearestPoint);
            Vector3 collisionNearestPoint = invert ? sphereCollider.position : nearestPoint;

            float distance = collisionBaseVec.sqrMagnitude;

            bool collided = distance <= (radius * radius);
            if (collided)
            {
                float sqrt = Mathf.Sqrt(distance);
                Vector3 normal = Vector3.zero;

                if (sqrt > CSwingManager.EPSILON)
                {
                    normal = collisionBaseVec / sqrt;
                }
                collision.normal = normal;
                collision.position = collisionNearestPoint + normal * radius;
            }

            return collided;
        }

        /// <summary>
        /// Finds the closest points between the two segments, with s along A and t along B, both in
        /// [0,1], then tests those points like spheres. The normal points from B's point to A's,
        /// and position is where A's point would just touch.
        /// </summary>
        private bool CollisionCapsuleCapsule(CSwingCapsuleCollider capsuleA, CSwingCapsuleCollider capsuleB, ref CSwingCollision collision)
        {
            Vector3 u = capsuleA.endPosition - capsuleA.startPosition;
            Vector3 v = capsuleB.endPosition - capsuleB.startPosition;
            Vector3 w = capsuleA.startPosition - capsuleB.startPosition;
            float a = u.sqrMagnitude, b = v.sqrMagnitude;  // always >= 0
            float c = Vector3.Dot(v, w);

            float s = 0.0f, t = 0.0f;
            Vector3 pointA = Vector3.zero;
            Vector3 pointB = Vector3.zero;

            if (a <= CSwingManager.EPSILON && b <= CSwingManager.EPSILON) 
            {
                // both segments are points
                s = 0.0f;
                t = 0.0f;
                pointA = capsuleA.startPosition;
                pointB = capsuleB.startPosition;
            }
            else if (a <= CSwingManager.EPSILON) 
            {
                // seg1 is a point
                s = 0.0f;
                // c/b is the projection of A's start onto B as a fraction of B's length, clamped
                // to the segment.
                t = Mathf.Clamp01(c / b);

                pointA = capsuleA.startPosition + (u * s);
                pointB = capsuleB.startPosition + (v * t);
            }
            else 
            {
                float d = Vector3.Dot(u, w);
                if (b <= CSwingManager.EPSILON) 
                {
                    // seg2 is a point
                    s = Mathf.Clamp01(-d / a);
                    t = 0.0f;
                }
                else 
                {
                    float e = Vector3.Dot(u, v);
                    // denom is |u|²|v|² − (u·v)², which is zero for parallel segments.
                    float denom = a * b - e * e;

                    // Mathf.Epsilon is the smallest positive float, so only denom values at or
                    // below it take the s = 0 fallback.
                    if (denom > Mathf.Epsilon)
                    {   
                        // general case not parallel
                        s = Mathf.Clamp01((e * c - d * b) / denom);
                    }
                    else 
                    {
                        s = 0.0f;
                    }

                    // t is the point on B closest to A's point at s. If t leaves [0,1], it is
                    // clamped to that end and s is recomputed as the point on A closest to that
                    // end.
                    t = (e * s + c) / b;
                    if (t < 0.0f) 
                    {
                        s = Mathf.Clamp01(-d / a);
                        t = 0.0f;
                    }
                    else if (t > 1.0f)
                    {
                        s = Mathf.Clamp01((e - d) / a);
                        t = 1.0f;
                    }
                }

                pointA = capsuleA.startPosition + (u * s);
                pointB = capsuleB.startPosition + (v * t);
            }
            
            // Example: A (0,1,0)-(2,1,0) and B (0,0,0)-(2,0,0) are parallel, so s = 0 and t = 0;
            // pointA is (0,1,0) and pointB (0,0,0); with radii 0.5 each, distance 1 ≤ 1, normal
            // (0,1,0), position (0,1,0).
            float radius = capsuleA.radius + capsuleB.radius;
            Vector3 vec = (pointA - pointB);
            float distance = vec.sqrMagnitude;
            bool collided = distance <= (radius * radius);

            if (collided)
            {
                float sqrt = Mathf.Sqrt(distance);
                Vector3 normal = Vector3.zero;

                if (sqrt > CSwingManager.EPSILON)
                {
                    normal = vec / sqrt;
                }
                collision.normal = normal;
                collision.position = pointB + normal * radius;
            }

            return collided;
        }

        
        /// <summary>
        /// Refreshes collider types, radii and bone lengths from the bone settings without
        /// simulating; it updates statics first, then the dynamic groups, then the chains.
        /// </summary>
        public void UpdateCollider() 
        {
            for (int i = 0; i < _staticList.Count; ++i) 
            {
                _staticList[i].UpdateCollider();
            }

            for (int i = 0; i < _dynamicOrderList.Count; ++i) 
            {
                for (int j = 0; j < _dynamicOrderList[i].Count; ++j) 
                {
                    _dynamicOrderList[i][j].UpdateCollider();
                }
            }

            for (int i = 0; i < _chainOrderList.Count; ++i) 
            {
                for (int j = 0; j < _chainOrderList[i].Count; ++j) 
                {
                    _chainOrderList[i][j].UpdateCollider();
                }
            }
        }

        /// <summary>
        /// Returns the internal list itself, so any change a caller makes alters the groups this
        /// instance simulates.
        /// </summary>
        public List<List<CSwingWorkDynamicBone>> GetDynamicBones() {
            return _dynamicOrderList;
        }
    }

    /// <summary>
    /// Collider state shared by all bone kinds: a type, a sphere and a capsule (the tests use only
    /// the one matching collisionType), a pose, and a broad-phase sphere.
    /// </summary>
    public class CSwingWorkBone 
    {
        /// <summary>
        /// Enlarges the broad-phase sphere by 10% beyond the exact collider bound.
        /// </summary>
        public const float FAST_HIT_SCALE = 1.1f;

        public Transform transform;
        public CSwingBone bone;

        public CSwingCollisionType collisionType;

        public CSwingSphereCollider sphereCollider;
        public CSwingCapsuleCollider capsuleCollider;

        /// <summary>
        /// For dynamic and chain bones this is the simulated tip.
        /// </summary>
        public Vector3 position;
        public Quaternion rotation;

        public float fastHitRadius;
        public Vector3 fastHitPosition;

        protected CSwingWorkBone() 
        {
            sphereCollider = new CSwingSphereCollider();
            capsuleCollider = new CSwingCapsuleCollider();
        }

        protected CSwingWorkBone(CSwingBone targetBone)
        {
            transform = targetBone.transform;
            bone = targetBone;
            sphereCollider = new CSwingSphereCollider();
            capsuleCollider = new CSwingCapsuleCollider();
        }

        /// <summary>
        /// Copies the bone's type and radius into the matching collider; collider positions are set
        /// elsewhere.
        /// </summary>
        public virtual void UpdateCollider()
        {
            bone.UpdateCollider();
            collisionType = bone.collisionType;
            switch (collisionType)
            {
                case CSwingCollisionType.SPHERE:
                {
                    sphereCollider.radius = bone.radius;
                    break;
                }
                case CSwingCollisionType.CAPSULE: 
                case CSwingCollisionType.LINE:
                {
                    capsuleCollider.radius = bone.radius;
                    break;
                }
            }
        }

        /// <summary>
        /// For a capsule, the center is the segment midpoint and the radius is half of (length +
        /// both end caps), so the sphere encloses the whole capsule before FAST_HIT_SCALE is
        /// applied. Example: (0,0,0)-(0,2,0) with radius 0.5 gives center (0,1,0) and radius (2 +
        /// 1) / 2 × 1.1 = 1.65. Any other type keeps the previous values.
        /// </summary>
        protected void UpdateFastHitCollider() 
        {
            if (collisionType == CSwingCollisionType.CAPSULE || collisionType == CSwingCollisionType.LINE) 
            {
                float xLength = capsuleCollider.startPosition.x - capsuleCollider.endPosition.x;
                float yLength = capsuleCollider.startPosition.y - capsuleCollider.endPosition.y;
                float zLength = capsuleCollider.startPosition.z - capsuleCollider.endPosition.z;

                fastHitPosition.x = capsuleCollider.endPosition.x + xLength * 0.5f;
                fastHitPosition.y = capsuleCollider.endPosition.y + yLength * 0.5f;
                fastHitPosition.z = capsuleCollider.endPosition.z + zLength * 0.5f;
                
                fastHitRadius = Mathf.Sqrt(xLength * xLength + yLength * yLength + zLength * zLength);
                fastHitRadius += capsuleCollider.radius * 2;
                fastHitRadius *= 0.5f;
                fastHitRadius *= FAST_HIT_SCALE;
            }
            else if (collisionType == CSwingCollisionType.SPHERE)
            {
                fastHitPosition = sphereCollider.position;
                fastHitRadius = sphereCollider.radius;
                fastHitRadius *= FAST_HIT_SCALE;
            }
        }
    }

    /// <summary>
    /// Dynamic bone variant that swings toward its first child transform, without work-bone links,
    /// external force or gravity.
    /// </summary>
    public class CSwingWorkBreastBone : CSwingWorkDynamicBone 
    {
        public CSwingBreastBone breastBone;

        public CSwingWorkBreastBone(CSwingBreastBone bone) : base(bone) 
        {
            this.breastBone = bone;
        }

        public void SetPairBone(CSwingWorkBreastBone bone) 
        {
        }

        /// <summary>
        /// Unlike InitializeDynamicBone, it takes the rest child offset and axis straight from
        /// GetChild(0) and leaves childBone null, so UpdateCollider takes type and radius from this
        /// bone itself.
        /// </summary>
        public void InitializeBreastBone() 
        {
            isDynamic = true;
            
            parentTransform = transform.parent;

            transformPosition = transform.position;

            if (transform.childCount > 0) 
            {
                childTransform = transform.GetChild(0);
                _childStartLocalPosition = childTransform.localPosition;
                boneAxis = _childStartLocalPosition.normalized;

                useLimit = dynamicBone.useLimit;
                _limitForward = CSwingManager.Instance.limitForward;
                _limitRight = CSwingManager.Instance.limitRight;
                _limitOut = dynamicBone.limitOut;
                _limitIn = dynamicBone.limitIn;
                _limitSide = dynamicBone.limitSide;
            } 
            else 
            {
                // Without a child, boneAxis stays zero, and so does the stiffness force.
                Debug.LogError("BreastBone 一階層下が存在しません");
            }

            _startLocalRotation = transform.localRotation;

            UpdateCollider();
            UpdateDynamicCollider();
        }

        /// <summary>
        /// Same Verlet step as the base UpdateDynamic but without finalForce and gravity, and it
        /// always returns true.
        /// </summary>
        public override bool UpdateDynamic() 
        {
            transform.localRotation = _startLocalRotation;

            transformPosition = transform.position;

            rotation = transform.rotation;
            Vector3 force = rotation * (boneAxis * dynamicBone.stiffnessForce);
            force += (prevPosition - position) * dynamicBone.dragForce;

            Vector3 lastPosition = position;
            position = position - prevPosition + position + force;

            UpdateDynamicPosition(position);
            prevPosition = lastPosition;

            UpdateDynamicCollider();

            return true;
        }
    }

    /// <summary>
    /// Capsule link stretched between the simulated tips of two dynamic bones' parents. It has no
    /// transform of its own and is never integrated; collisions move the two end bones instead.
    /// </summary>
    public class CSwingWorkChainBone : CSwingWorkDynamicBone 
    {
        private CSwingChain _chain;

        /// <summary>
        /// The capsule runs from p1's parent tip to p2's parent tip; parentTransform and
        /// childTransform hold p1's and p2's own transforms.
        /// </summary>
        public CSwingWorkChainBone(CSwingWorkDynamicBone p1, CSwingWorkDynamicBone p2, CSwingChain chain)
        {
            isDynamic = false;
            _chain = chain;
            parentBone = p1.parentBone;
            parentTransform = p1.transform;
            childBone = p2.parentBone;
            childTransform = p2.transform;

            if (parentBone == null || childBone == null)
            {
                Debug.LogErrorFormat("Null {0} {1}", p1.bone.name, p2.bone.name);
            }

            collisionType = CSwingCollisionType.LINE;
            UpdateChain();
        }

        /// <summary>
        /// The radius uses the smaller scale of the two end bones. Example: chain radius 2 with
        /// scales 1 and 0.5 gives 2 × METER_SCALE × 0.5.
        /// </summary>
        public override void UpdateCollider() 
        {
            float scale = parentBone.bone.scale;
            scale = Mathf.Min(scale, childBone.bone.scale);
            capsuleCollider.radius = _chain.radius * CSwingBone.METER_SCALE * scale;
            boneLength = (childBone.position - parentBone.position).magnitude;
        }

        /// <summary>
        /// Rebuilds the capsule from the two end tips; transformPosition and position then mirror
        /// the capsule's start and end.
        /// </summary>
        public void UpdateChain() 
        {
            UpdateCollider();
            UpdateChainCollider();

            transformPosition = capsuleCollider.startPosition;
            position = capsuleCollider.endPosition;
        }

        private void UpdateChainCollider() 
        {
            capsuleCollider.startPosition = parentBone.position;
            capsuleCollider.endPosition = childBone.position;
            UpdateFastHitCollider();
        }

        /// <summary>
        /// Projects the collision point onto the chain axis and moves both end tips by the offset
        /// from that projection to the collision point, sliding the chain sideways. Each end is
        /// then re-constrained to its own bone length, so its final shift can differ from the
        /// offset. Example: axis from (0,0,0) to (2,0,0) with contact (1,0.3,0): the projection is
        /// (1,0,0), so both tips move up by 0.3.
        /// </summary>
        public void UpdateChainCollision(CSwingCollision collision) 
        {
            Vector3 collisionPos = collision.position;
            Vector3 rootPos = parentBone.position;
            Vector3 tipPos = childBone.position;
            Vector3 dir = (tipPos - rootPos).normalized;
            
            float t = Vector3.Dot(dir, collisionPos - capsuleCollider.startPosition);
            Vector3 pointOnLine = capsuleCollider.startPosition + dir * t;
            Vector3 vec = collisionPos - pointOnLine;
            rootPos += vec;
            tipPos += vec;

            parentBone.UpdateDynamicPosition(rootPos);
            childBone.UpdateDynamicPosition(tipPos);

            UpdateChainCollider();
        }
    }

    /// <summary>
    /// Simulates one bone by its tip: position is where the child end should be, transformPosition
    /// is the bone's root, and ApplyDynamic turns the offset between them into a rotation.
    /// </summary>
    public class CSwingWorkDynamicBone : CSwingWorkBone 
    {
        public CSwingDynamicBone dynamicBone;

        /// <summary>
        /// Set for this bone and its child by SetHitFlag; UpdateDynamic clears the child's flag
        /// first.
        /// </summary>
        public bool isHit;
        /// <summary>
        /// False for chain bones and before initialization; UpdateDynamic then only mirrors the
        /// transform.
        /// </summary>
        public bool isDynamic;

        public Transform childTransform;
        public CSwingWorkDynamicBone childBone;

        public Transform parentTransform;
        public CSwingWorkDynamicBone parentBone;

        /// <summary>
        /// Tip position of the previous step; position − prevPosition is the Verlet velocity.
        /// </summary>
        public Vector3 prevPosition;
        /// <summary>
        /// Rest direction that stiffness pulls the tip toward and that ApplyDynamic rotates away
        /// from.
        /// </summary>
        public Vector3 boneAxis;
        /// <summary>
        /// Root-to-tip distance that UpdateDynamicPosition enforces.
        /// </summary>
        public float boneLength;

        //alive transformPosition
        // e.g. static transformPosition = (local root position * alive local root rotation)
        // e.g. dynamic transformPosition = (dynamic position * alive local root rotation)
        public Vector3 transformPosition;

        /// <summary>
        /// Restored before each step, so forces and limits start from the rest pose under the
        /// parent's current rotation.
        /// </summary>
        protected Quaternion _startLocalRotation;
        protected Vector3 _childStartLocalPosition;

        /// <summary>
        /// Limits are in the 90-scaled units used by ApplyDynamic; a zero limit blocks that
        /// direction.
        /// </summary>
        protected bool useLimit;
        protected Vector3 _limitForward;
        protected Vector3 _limitRight;
        protected int _limitIn;
        protected int _limitOut;
        protected int _limitSide;

        //limited now
        private bool _limited;


        /// <summary>
        /// Used by chain bones: transform, bone and dynamicBone stay null, and only the colliders
        /// are created by the base constructor.
        /// </summary>
        public CSwingWorkDynamicBone() 
        {

        }

        public CSwingWorkDynamicBone(CSwingDynamicBone targetBone) : base(targetBone)
        {
            dynamicBone = targetBone;
            useLimit = false;
        }

        /// <summary>
        /// Links the bone to its work child and parent. With a child, rest values come from the
        /// dynamic bone's GetInitializedValue, and limits come from it and from the manager. A leaf
        /// takes its axis from its local position and keeps useLimit false.
        /// </summary>
        public void InitializeDynamicBone(CSwingWorkDynamicBone child, CSwingWorkDynamicBone parent, Transform parentT) 
        {
            isDynamic = true;
            childBone = child;
            parentBone = parent;
            parentTransform = parentT;

            transformPosition = transform.position;

            if (childBone != null)
            {
                childTransform = child.transform;
                dynamicBone.GetInitializedValue(
                    childTransform, 
                    out _childStartLocalPosition, 
                    out boneAxis, 
                    out _startLocalRotation);

                useLimit = dynamicBone.useLimit;
                _limitForward = CSwingManager.Instance.limitForward;
                _limitRight = CSwingManager.Instance.limitRight;
                _limitOut = dynamicBone.limitOut;
                _limitIn = dynamicBone.limitIn;
                _limitSide = dynamicBone.limitSide;
            }
            else
            {
                if (parentTransform != null)
                {
                    boneAxis = transform.localPosition.normalized;
                }
                _startLocalRotation = transform.localRotation;
            }

            UpdateCollider();
            UpdateDynamicCollider();
        }

        /// <summary>
        /// Type and radius come from the child's bone when a child exists, otherwise from this
        /// bone. An instance without a bone returns unchanged.
        /// </summary>
        public override void UpdateCollider() 
        {
            if (bone == null) 
            {
                return;
            }

            bone.UpdateCollider();

            CSwingBone tmpBone = bone;
            if (childBone != null) 
            {
                tmpBone = childBone.bone;
            }
            
            collisionType = tmpBone.collisionType;
            switch (collisionType)
            {
                case CSwingCollisionType.SPHERE:{
                    sphereCollider.radius = tmpBone.radius;
                    break;
                }
                case CSwingCollisionType.LINE: {
                    capsuleCollider.radius = tmpBone.radius;
                    break;
                }
            }

            // Measured in the current pose: the root-to-child distance, or for a leaf the distance
            // back to its parent.
            if (childTransform != null)
            {
                boneLength = (childTransform.position - transform.position).magnitude; 
            }
            else if (parentTransform != null)
            {
                //親子が存在したボーンの終端のために念のため
                boneLength = (transform.position - parentTransform.position).magnitude; 
            }
        }

        /// <summary>
        /// Verlet step on the tip: the new tip is 2·position − prevPosition + force. The force
        /// pulls toward the rest axis, damps velocity with dragForce, adds finalForce and subtracts
        /// 0.01·mass from y. Example: prevPosition (0,0,0), position (0,1,0) and zero force give
        /// (0,2,0), and the tip is then projected back to boneLength from the root.
        /// </summary>
        public virtual bool UpdateDynamic()
        {
            // Leaves and non-dynamic bones follow their transform, and their transformPosition
            // becomes the parent's position.
            if (!isDynamic || childTransform == null)
            {
                position = transform.position;
                rotation = transform.rotation;
                if (parentTransform != null) 
                {
                    transformPosition = parentTransform.position;
                }
                return false;
            }

            // Restoring the rest local rotation makes rotation the rest pose under the parent's
            // current rotation, the frame in which boneAxis and the limits are read.
            transform.localRotation = _startLocalRotation;

            transformPosition = transform.position;

            rotation = transform.rotation;
            // Cleared here and set again by this bone's SetHitFlag after its collision test.
            childBone.isHit = false;

            Vector3 force = rotation * (boneAxis * dynamicBone.stiffnessForce);
            force += (prevPosition - position) * dynamicBone.dragForce;
            force += CSwingManager.Instance.finalForce;

            force.y -= 0.01f * dynamicBone.mass;

            Vector3 lastPosition = position;
            position = position - prevPosition + position + force;

            UpdateDynamicPosition(position);
            prevPosition = lastPosition;
            UpdateDynamicCollider();

            return true;
        }

        /// <summary>
        /// All three shapes are built around the tip, and the broad-phase sphere is refreshed each
        /// time. CAPSULE places the bone's start and end points in the rotated frame at the tip,
        /// and SPHERE is centered on the tip.
        /// </summary>
        protected void UpdateDynamicCollider() 
        {
            // line always use transformPosition
            switch (collisionType)
            {
                case CSwingCollisionType.LINE:
                {
                    capsuleCollider.startPosition = position;
                    capsuleCollider.endPosition = transformPosition;
                    break;
                }

                case CSwingCollisionType.CAPSULE:
                {
                    capsuleCollider.startPosition = position + (rotation * bone.startPoint);
                    capsuleCollider.endPosition = position + (rotation * bone.endPoint);
                    break;
                }

                case CSwingCollisionType.SPHERE:
                {
                    sphereCollider.position = position;
                    break;
                }
            }

            UpdateFastHitCollider();
        }

        /// <summary>
        /// The averaged contact point becomes the tip target, and only its direction from the root
        /// is kept.
        /// </summary>
        public void UpdateDynamicCollision(CSwingCollision collision) 
        {
            Vector3 collisionPos = collision.position;

            UpdateDynamicPosition(collisionPos);
        }

        /// <summary>
        /// Projects newPosition onto the sphere of radius boneLength around transformPosition.
        /// Example: root (0,0,0), boneLength 2, newPosition (3,4,0): length 5, so the tip becomes
        /// (1.2,1.6,0). A target on the root collapses the tip onto the root.
        /// </summary>
        public void UpdateDynamicPosition(Vector3 newPosition) {
            float xLength = newPosition.x - transformPosition.x;
            float yLength = newPosition.y - transformPosition.y;
            float zLength = newPosition.z - transformPosition.z;

            float length = xLength * xLength + yLength * yLength + zLength * zLength;
            length = (float)System.Math.Sqrt(length);

            if (length > CSwingManager.EPSILON)
            {
                position.x = xLength / length * boneLength + transformPosition.x;
                position.y = yLength / length * boneLength + transformPosition.y;
                position.z = zLength / length * boneLength + transformPosition.z;
            }
            else 
            {
                position = transformPosition;
            }
        }

        /// <summary>
        /// Turns the tip offset into a rotation that takes the current world axis rotation·boneAxis
        /// toward position − transformPosition. The rotation is weakened by stretchRatio and the
        /// manager's dynamicRatio, then premultiplied onto rotation and written to
        /// transform.rotation.
        /// </summary>
        public void ApplyDynamic() 
        {
            Vector3 aliveBoneAxis = rotation * boneAxis;
            Vector3 doubleSpringRotation = position - transformPosition;

            float stretchRatio = 1.0f;

            _limited = false;

            Quaternion doubleSpringRotationQuaternion;

            if (useLimit && CSwingManager.Instance.useLimit) 
            {
                Vector3 doubleSpringRotationNormalized = doubleSpringRotation.normalized;
                float singleSpringForwardRatio = 1.0f;
                
                bool limitInStatus = false;
                bool limitOutStatus = false;
                bool limitSideStatus = false;


                // forwardDot × 90 maps the cosine linearly, so 1 gives 90 and 0.5 gives 45. A
                // positive value uses limitOut; zero or negative uses limitIn, so a value of
                // exactly 0 with limitIn 0 gives ratio 0. Example: limitOut 30 and forwardDot 0.5
                // give 45 ≥ 30, so the ratio is 30/45 ≈ 0.67.
                float forwardDot = Vector3.Dot(rotation * _limitForward, doubleSpringRotationNormalized);
                float forwardDegree = forwardDot * 90;

                if (forwardDegree > 0) 
                {
                    if (_limitOut == 0)
                    {
                        singleSpringForwardRatio = 0;
                    }
                    else if (forwardDegree >= _limitOut)
                    {
                        singleSpringForwardRatio = _limitOut / forwardDegree;
                        limitOutStatus = true;
                    }
                }
                else 
                {
                    if (_limitIn == 0)
                    {
                        singleSpringForwardRatio = 0;
                    }
                    else if (forwardDegree <= -_limitIn)
                    {
                        singleSpringForwardRatio = -_limitIn / forwardDegree;
                        limitInStatus = true;
                    }
                }


                // The side limit ignores direction via Abs; a rightDegree of 0 keeps the ratio at
                // 1 even when limitSide is 0.
                float rightDot = Vector3.Dot(rotation * _limitRight, doubleSpringRotationNormalized);
                float rightDegree = Mathf.Abs(rightDot * 90);
                
                float singleSpringSideRatio = 1.0f;
                if (rightDegree > 0) 
                {
                    if (_limitSide == 0)
                    {
                        singleSpringSideRatio = 0;
                    }
                    else if (rightDegree >= _limitSide)
                    {
                        singleSpringSideRatio = _limitSide / rightDegree;
                        limitSideStatus = true;
                    }
                }


                _limited = limitInStatus || limitOutStatus || limitSideStatus;

                // Halfway between the product and the minimum of the two ratios. Example: 0.5 and
                // 0.5 give lerp(0.25, 0.5, 0.5) = 0.375, while 0.67 and 1 give 0.67.
                stretchRatio = Mathf.Lerp(
                    singleSpringForwardRatio * singleSpringSideRatio, 
                    Mathf.Min(singleSpringForwardRatio, singleSpringSideRatio), 
                    0.5f
                );
            }

            
            doubleSpringRotationQuaternion = Quaternion.FromToRotation(aliveBoneAxis, doubleSpringRotation);
            // Slerp from identity scales the turn angle: stretchRatio·dynamicRatio of 0.5 applies
            // half the turn, and 0 applies none.
            doubleSpringRotationQuaternion = Quaternion.Slerp(Quaternion.identity, doubleSpringRotationQuaternion, stretchRatio * CSwingManager.Instance.dynamicRatio);
            
            rotation = doubleSpringRotationQuaternion * rotation;
            transform.rotation = rotation;

            // Of the collider shapes, only CAPSULE depends on the new rotation.
            UpdateDynamicCollider();
        }

        /// <summary>
        /// Restores the rest rotation and puts the tip on the rest axis at boneLength, with
        /// prevPosition equal to position, so the next step starts with zero velocity. A bone
        /// without a transform is left alone, and a leaf only refreshes its collider.
        /// </summary>
        public void ResetForce() 
        {
            if (transform == null) 
            {
                return;
            }

            transformPosition = transform.position;

            transform.localRotation = _startLocalRotation;
            rotation = transform.rotation;

            if (childTransform != null) 
            {
                // rotation·boneAxis serves only as a direction here; UpdateDynamicPosition
                // rescales it to boneLength.
                UpdateDynamicPosition(transformPosition + (rotation * boneAxis));
                prevPosition = position;
            }

            UpdateDynamicCollider();
        }

        /// <summary>
        /// Marks the child too, so a leaf whose own test was skipped still reports the hit through
        /// its parent.
        /// </summary>
        public void SetHitFlag(bool hit) 
        {
            if (childBone != null) 
            {
                childBone.isHit = hit;
            }
            isHit = hit;
        }
    }
}
