-- State/start.lua: the battle starts
Battle.System:PlaySE("battle_start")
Battle.Wait(0.5)
