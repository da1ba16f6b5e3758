/*
 * Builds a Character for each character entry in the server party data and keeps party-wide armor
 * totals that start as the sums of the characters' values. Events fire when those totals change.
 * The party index chooses the side: index 0 faces one way and any other index faces the mirror
 * direction, and the rotation helpers apply that facing to every character.
 */
using System;
using System.Runtime.CompilerServices;
using UniLua;
using UnityEngine;

namespace Battle
{
    /// <summary>
    /// サーバーから配信されたキャラクター情報を元に生成されたパーティー情報を保持するクラス
    /// </summary>
    public class Party
    {
        private int index_;
        public int index
        {
            get
            {
                return index_;
            }
        }

        private Character[] characters_;
        public Character[] characters
        {
            get
            {
                return characters_;
            }
        }

        private int max_armor_;
        public int max_armor
        {
            get
            {
                return max_armor_;
            }
            set
            {
                SetMaxArmor(value);
            }
        }

        private int armor_;
        public int armor
        {
            get
            {
                return armor_;
            }
            set
            {
                SetArmor(value);
            }
        }

        public Party(int index, ServerResponse.Party data, MasterData master_data, ILuaState lua)
        {
            index_ = index;

            Set(data, master_data, lua);
        }

        public void SetCharacterRotationDefault()
        {
            SetCharacterRotation(Quaternion.identity);
        }

        public void SetCharacterRotationLookAtOpponent()
        {
            SetCharacterRotation(GetRotationLookAtOpponent());
        }

        /// <summary>
        /// Sets local rotation, so the result is relative to each character's parent.
        /// </summary>
        public void SetCharacterRotation(Quaternion rotation)
        {
            for (int i = 0; i < characters_.Length; i++)
            {
                characters_[i].transform.localRotation = rotation;
            }
        }

        public Quaternion GetRotationLookAtOpponent()
        {
            // Index 0 gets a yaw of +90 degrees and every other index gets -90, so the two parties
            // face each other.
            var y = 90.0f;
            if (index_ != 0)
            {
                y = -y;
            }
            return Quaternion.Euler(0.0f, y, 0.0f);
        }

        public void Update(float delta_time)
        {
            for (int i = 0; i < characters_.Length; i++)
            {
                characters[i].Update(delta_time);
            }
        }

        public void Destroy()
        {
            // Destroys every Character; the array itself is left in place.
            if (characters_ != null)
            {
                foreach (var character in characters_)
                {
                    character.Destroy();
                }
            }
        }

        private void Set(ServerResponse.Party data, MasterData master_data, ILuaState lua)
        {
            var max_armor = 0;
            var armor = 0;

            // The totals are summed in the same pass that builds the characters; with zero
            // characters both totals are 0.
            characters_ = new Character[data.characters.Length];
            for (int i = 0; i < data.characters.Length; i++)
            {
                var character = new Character(this, data.characters[i], master_data, lua);
                characters_[i] = character;
                max_armor += character.max_armor;
                armor += character.armor;
            }

            // Written straight to the fields, so construction raises no change events.
            max_armor_ = max_armor;
            armor_ = armor;
        }

        public event Action on_change_max_armor = null;

        private void SetMaxArmor(int value)
        {
            // Setting the same value is a no-op and fires no event; the new total is not pushed
            // back to individual characters.
            if (max_armor_ != value)
            {
                max_armor_ = value;

                if (on_change_max_armor != null)
                {
                    on_change_max_armor();
                }
            }
        }

        public event Action on_change_armor = null;

        private void SetArmor(int value)
        {
            // Same rule as SetMaxArmor: the event fires only when the stored total actually
            // changes.
            if (armor_ != value)
            {
                armor_ = value;

                if (on_change_armor != null)
                {
                    on_change_armor();
                }
            }
        }
    }
}
