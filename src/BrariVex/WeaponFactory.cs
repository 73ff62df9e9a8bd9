/*
 * Provides one shared WeaponFactory, created on the first GetInstance call, plus a CreateWeapon
 * method that takes a WeaponType and returns a Weapon reference.
 */
using UnityEngine;

namespace BrariVex
{
    public class WeaponFactory
    {
        protected static WeaponFactory instance = null;

        public WeaponFactory()
        {

        }

        //返回工厂单例
        public static WeaponFactory GetInstance()
        {
            // Creation is lazy and has no locking; every later call returns the same object.
            if (instance == null)
            {
                instance = new WeaponFactory();
            }
            return instance;
        }

       //根据枪械类型，制造枪械
        public Weapon CreateWeapon(WeaponType wType)
        {
            Weapon weapon = null;
             
            return weapon;
        }
    }
}
