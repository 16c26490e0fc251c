/*
 * Holds a unit's stat values. The critical rate is cut down to one decimal place on construction.
 * The copy constructor goes through the same path, and only health, attack and defense can be
 * changed afterwards.
 */
using UnityEngine;

namespace Network
{
    public class ParameterInfo
    {
        public ParameterInfo(int health, int attack, int defense, int speed, float criticalRate, int agility, int accuracy)
        {
            this.health = health;
            this.attack = attack;
            this.defense = defense;
            this.speed = speed;
            this.agility = agility;
            this.accuracy = accuracy;
            // Truncates toward negative infinity at one decimal. For example, 12.37 becomes
            // floor(123.7) / 10 = 12.3, and -1.25 becomes -1.3. Because float is used, the stored
            // value is the nearest float to that figure.
            this.criticalRate = Mathf.Floor(criticalRate * 10f) / 10f;
        }

        /// <summary>
        /// Reapplies the truncation to an already truncated rate.
        /// </summary>
        public ParameterInfo(ParameterInfo info)
            : this(info.health, info.attack, info.defense, info.speed, info.criticalRate, info.agility, info.accuracy)
        {
        }

        /// <summary>
        /// Leaves every stat at zero.
        /// </summary>
        public ParameterInfo()
        {
        }

        public int health { get; private set; }
        public int attack { get; private set; }
        public int defense { get; private set; }
        public int speed { get; private set; }
        public float criticalRate { get; private set; }
        public int agility { get; private set; }
        public int accuracy { get; private set; }

        /// <summary>
        /// Sums the six integer stats, leaving out criticalRate. A very large sum wraps around in
        /// int.
        /// </summary>
        public int total { get { return health + attack + defense + speed + agility + accuracy; } }

        public void SetHP(int hp)
        {
            health = hp;
        }

        public void SetAttack(int attack)
        {
            this.attack = attack;
        }

        public void SetDefense(int defense)
        {
            this.defense = defense;
        }
    }
}
