/*
 * Static lookup helpers for character models. They hold bone name constants and a map from
 * skeleton transform names to Unity's HumanBodyBones. They also hold a map from those bones to
 * display names, a resource-type classifier based on asset names, and a clamped head scale for a
 * given height scale. No instance state is kept: each helper reads only the two readonly
 * dictionaries or its own arguments.
 */
using System.Collections.Generic;
using UnityEngine;
using Character;
using TalsaRa.StringExtension;

public class CharacterModelDefine
{
    /// <summary>
    /// Explicit values, with NONE at 0 as the value of an unset field.
    /// </summary>
    public enum BodyType
    {
        NONE = 0,
        HEAD = 1,
        BODY = 2,
        ARM = 3,
        CHEST = 4,
        HAND = 5,
        LEG = 6
    }

    /// <summary>
    /// Starts at 1, so default(BodyIdleType) is 0 and matches no named member.
    /// </summary>
    public enum BodyIdleType
    {
        TYPE_A = 1,
        TYPE_B = 2,
        DALNOMEX = 3
    }

    /// <summary>
    /// Names of specific skeleton joints; BONE_HIP_NAME equals the J_Hip key that maps to Hips
    /// below.
    /// </summary>
    public static readonly string BONE_ROOT_NAME = "Joint";
    public static readonly string BONE_CHRSCALE_NAME = "J_ChrScale";
    public static readonly string BONE_HIP_NAME = "J_Hip";

    /// <summary>
    /// Includes an underscore, unlike the bare "prop" test in GetResourceType.
    /// </summary>
    public static readonly string PROP_NAME_HEAD = "prop_";

    #region Human Bone Map

    /// <summary>
    /// Keys are case-sensitive transform names, so lookups need an exact match; "j_hip" would miss.
    /// The map covers the torso, limbs, neck, head, eyes, jaw and three segments of each finger.
    /// </summary>
    private static readonly Dictionary<string, HumanBodyBones> boneToAvatarMap = new Dictionary<string, HumanBodyBones>()
    {
        {"J_Hip",HumanBodyBones.Hips},
        {"J_Spine_1",HumanBodyBones.Spine},
        {"J_Spine_2",HumanBodyBones.Chest},
        {"J_L_Shoulder",HumanBodyBones.LeftShoulder},
        {"J_L_Arm",HumanBodyBones.LeftUpperArm},
        {"J_L_ForeArm",HumanBodyBones.LeftLowerArm},
        {"J_L_Hand",HumanBodyBones.LeftHand},
        {"J_R_Shoulder",HumanBodyBones.RightShoulder},
        {"J_R_Arm",HumanBodyBones.RightUpperArm},
        {"J_R_ForeArm",HumanBodyBones.RightLowerArm},
        {"J_R_Hand",HumanBodyBones.RightHand},
        {"J_L_UpLeg",HumanBodyBones.LeftUpperLeg},
        {"J_L_Leg",HumanBodyBones.LeftLowerLeg},
        {"J_L_Foot",HumanBodyBones.LeftFoot},
        {"J_L_Toe",HumanBodyBones.LeftToes},
        {"J_R_UpLeg",HumanBodyBones.RightUpperLeg},
        {"J_R_Leg",HumanBodyBones.RightLowerLeg},
        {"J_R_Foot",HumanBodyBones.RightFoot},
        {"J_R_Toe",HumanBodyBones.RightToes},
        {"J_Neck",HumanBodyBones.Neck},
        {"J_Head",HumanBodyBones.Head},
        {"J_L_EyeLook",HumanBodyBones.LeftEye},
        {"J_R_EyeLook",HumanBodyBones.RightEye},
        {"J_chin_1",HumanBodyBones.Jaw},
        {"J_L_HandThumb_1",HumanBodyBones.LeftThumbProximal},
        {"J_L_HandThumb_2",HumanBodyBones.LeftThumbIntermediate},
        {"J_L_HandThumb_3",HumanBodyBones.LeftThumbDistal},
        {"J_L_HandIndex_1",HumanBodyBones.LeftIndexProximal},
        {"J_L_HandIndex_2",HumanBodyBones.LeftIndexIntermediate},
        {"J_L_HandIndex_3",HumanBodyBones.LeftIndexDistal},
        {"J_L_HandMiddle_1",HumanBodyBones.LeftMiddleProximal},
        {"J_L_HandMiddle_2",HumanBodyBones.LeftMiddleIntermediate},
        {"J_L_HandMiddle_3",HumanBodyBones.LeftMiddleDistal},
        {"J_L_HandRing_1",HumanBodyBones.LeftRingProximal},
        {"J_L_HandRing_2",HumanBodyBones.LeftRingIntermediate},
        {"J_L_HandRing_3",HumanBodyBones.LeftRingDistal},
        {"J_L_HandPinky_1",HumanBodyBones.LeftLittleProximal},
        {"J_L_HandPinky_2",HumanBodyBones.LeftLittleIntermediate},
        {"J_L_HandPinky_3",HumanBodyBones.LeftLittleDistal},
        {"J_R_HandThumb_1",HumanBodyBones.RightThumbProximal},
        {"J_R_HandThumb_2",HumanBodyBones.RightThumbIntermediate},
        {"J_R_HandThumb_3",HumanBodyBones.RightThumbDistal},
        {"J_R_HandIndex_1",HumanBodyBones.RightIndexProximal},
        {"J_R_HandIndex_2",HumanBodyBones.RightIndexIntermediate},
        {"J_R_HandIndex_3",HumanBodyBones.RightIndexDistal},
        {"J_R_HandMiddle_1",HumanBodyBones.RightMiddleProximal},
        {"J_R_HandMiddle_2",HumanBodyBones.RightMiddleIntermediate},
        {"J_R_HandMiddle_3",HumanBodyBones.RightMiddleDistal},
        {"J_R_HandRing_1",HumanBodyBones.RightRingProximal},
        {"J_R_HandRing_2",HumanBodyBones.RightRingIntermediate},
        {"J_R_HandRing_3",HumanBodyBones.RightRingDistal},
        {"J_R_HandPinky_1",HumanBodyBones.RightLittleProximal},
        {"J_R_HandPinky_2",HumanBodyBones.RightLittleIntermediate},
        {"J_R_HandPinky_3",HumanBodyBones.RightLittleDistal}
    };

    /// <summary>
    /// Core bones use their enum name as text, while finger bones use spaced names such as "Left
    /// Thumb Proximal". Only bones listed here have a name.
    /// </summary>
    private static readonly Dictionary<HumanBodyBones, string> avatarMapToString = new Dictionary<HumanBodyBones, string>()
    {
        {HumanBodyBones.Hips, "Hips"},
        {HumanBodyBones.Spine, "Spine"},
        {HumanBodyBones.Chest, "Chest"},
        {HumanBodyBones.LeftShoulder, "LeftShoulder"},
        {HumanBodyBones.LeftUpperArm, "LeftUpperArm"},
        {HumanBodyBones.LeftLowerArm, "LeftLowerArm"},
        {HumanBodyBones.LeftHand, "LeftHand"},
        {HumanBodyBones.RightShoulder, "RightShoulder"},
        {HumanBodyBones.RightUpperArm, "RightUpperArm"},
        {HumanBodyBones.RightLowerArm, "RightLowerArm"},
        {HumanBodyBones.RightHand, "RightHand"},
        {HumanBodyBones.LeftUpperLeg, "LeftUpperLeg"},
        {HumanBodyBones.LeftLowerLeg, "LeftLowerLeg"},
        {HumanBodyBones.LeftFoot, "LeftFoot"},
        {HumanBodyBones.LeftToes, "LeftToes"},
        {HumanBodyBones.RightUpperLeg, "RightUpperLeg"},
        {HumanBodyBones.RightLowerLeg, "RightLowerLeg"},
        {HumanBodyBones.RightFoot, "RightFoot"},
        {HumanBodyBones.RightToes, "RightToes"},
        {HumanBodyBones.Neck, "Neck"},
        {HumanBodyBones.Head, "Head"},
        {HumanBodyBones.LeftEye, "LeftEye"},
        {HumanBodyBones.RightEye, "RightEye"},
        {HumanBodyBones.Jaw, "Jaw"},
        {HumanBodyBones.LeftThumbProximal, "Left Thumb Proximal"},
        {HumanBodyBones.LeftThumbIntermediate, "Left Thumb Intermediate"},
        {HumanBodyBones.LeftThumbDistal, "Left Thumb Distal"},
        {HumanBodyBones.LeftIndexProximal, "Left Index Proximal"},
        {HumanBodyBones.LeftIndexIntermediate, "Left Index Intermediate"},
        {HumanBodyBones.LeftIndexDistal, "Left Index Distal"},
        {HumanBodyBones.LeftMiddleProximal, "Left Middle Proximal"},
        {HumanBodyBones.LeftMiddleIntermediate, "Left Middle Intermediate"},
        {HumanBodyBones.LeftMiddleDistal, "Left Middle Distal"},
        {HumanBodyBones.LeftRingProximal, "Left Ring Proximal"},
        {HumanBodyBones.LeftRingIntermediate, "Left Ring Intermediate"},
        {HumanBodyBones.LeftRingDistal, "Left Ring Distal"},
        {HumanBodyBones.LeftLittleProximal, "Left Little Proximal"},
        {HumanBodyBones.LeftLittleIntermediate, "Left Little Intermediate"},
        {HumanBodyBones.LeftLittleDistal, "Left Little Distal"},
        {HumanBodyBones.RightThumbProximal, "Right Thumb Proximal"},
        {HumanBodyBones.RightThumbIntermediate, "Right Thumb Intermediate"},
        {HumanBodyBones.RightThumbDistal, "Right Thumb Distal"},
        {HumanBodyBones.RightIndexProximal, "Right Index Proximal"},
        {HumanBodyBones.RightIndexIntermediate, "Right Index Intermediate"},
        {HumanBodyBones.RightIndexDistal, "Right Index Distal"},
        {HumanBodyBones.RightMiddleProximal, "Right Middle Proximal"},
        {HumanBodyBones.RightMiddleIntermediate, "Right Middle Intermediate"},
        {HumanBodyBones.RightMiddleDistal, "Right Middle Distal"},
        {HumanBodyBones.RightRingProximal, "Right Ring Proximal"},
        {HumanBodyBones.RightRingIntermediate, "Right Ring Intermediate"},
        {HumanBodyBones.RightRingDistal, "Right Ring Distal"},
        {HumanBodyBones.RightLittleProximal, "Right Little Proximal"},
        {HumanBodyBones.RightLittleIntermediate, "Right Little Intermediate"},
        {HumanBodyBones.RightLittleDistal, "Right Little Distal"}
    };

    #endregion


    /// <summary>
    /// On a miss it returns false and sets type to default(HumanBodyBones), which is Hips. Callers
    /// must check the return value before using type.
    /// </summary>
    public static bool TryGetHumanBodyBone(string transformName, out HumanBodyBones type)
    {
        type = default(HumanBodyBones);
        return boneToAvatarMap.TryGetValue(transformName, out type);
    }

    /// <summary>
    /// For a bone not in the map, TryGetValue overwrites the initial empty string with
    /// default(string), so the result is null.
    /// </summary>
    public static string HumanBodyToString(HumanBodyBones type)
    {
        string value = string.Empty;
        avatarMapToString.TryGetValue(type, out value);
        return value;
    }
    /// <summary>
    /// The name is lower-cased first, so the tests ignore case; a null resourceName throws. The drs
    /// test wins over the others and gives BODY. Next, prop gives PROP. A name passing only the chr
    /// test is refined by keyword, and a name passing none of the three gives NONE.
    /// </summary>
    public static ChildResourceType GetResourceType(string resourceName)
    {
        string name = resourceName.ToLower();
        bool isBody = name.FastStartsWith("chr");
        bool isProp = name.FastStartsWith("prop");
        bool isDress = name.FastStartsWith("drs");

        if (!isBody && !isProp && !isDress)
            return ChildResourceType.NONE;

        if (isDress)
        {
            return Character.ChildResourceType.BODY;
        }
        if (isProp)
        {
            return Character.ChildResourceType.PROP;
        }

        // Keywords are searched anywhere in the name, and the first match in this order wins:
        // face, hair, wpn, anml, body. For example, "chr_hair_face01" is FACE because face is
        // tested before hair. A chr name with none of the keywords falls back to OPTION.
        if (name.Contains("face"))
            return Character.ChildResourceType.FACE;
        if (name.Contains("hair"))
            return Character.ChildResourceType.HAIR;
        if (name.Contains("wpn"))
            return Character.ChildResourceType.WEAPON;
        if (name.Contains("anml"))
            return Character.ChildResourceType.ANIMAL;
        if (name.Contains("body"))
            return Character.ChildResourceType.BODY;

        return Character.ChildResourceType.OPTION;
    }

    /// <summary>
    /// Divides 0.95 by the height scale and clamps the result to 0.89–1.1. For example, 1.0 gives
    /// 0.95. A scale of 0.8 gives about 1.19, clamped to 1.1. A scale of 1.2 gives about 0.79,
    /// clamped to 0.89. Only height scales between about 0.864 and 1.067 fall inside the clamp. A
    /// zero scale is treated as 1, which avoids dividing by zero.
    /// </summary>
    public static Vector3 GetHumanHeadScale(float heightScale)
    {
        if (Mathf.Approximately(heightScale, 0f))
        {
            heightScale = 1f;
        }

        return Vector3.one * Mathf.Clamp(1f / heightScale * 0.95f, 0.89f, 1.1f);
    }
}
