-- a battle character's initialize.lua (battle_<character>_initialize.lua): runs once as the battle loads (character)
character:visible(false)
