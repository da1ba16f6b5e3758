-- LuaRoot/Battle/Root.lua: runs the battle's scripts (BattleSystem.StartScript, ScriptThread).
-- ScriptThread.New asks Battle.NewFunctionEnv for a script's environment (what BattleSystem hands the script: target,
-- attacker, members ...; the globals behind them), then starts Battle.ScriptCoroutine(script, env, ...) as a coroutine that
-- ScriptThread resumes each frame with the time that passed, the script's _ENV set to that environment meanwhile.
-- A script may set dispose_: ScriptThread calls it when the script is stopped before its end (a skip).

function Battle.NewFunctionEnv(additional_env)
	return setmetatable(additional_env or {}, { __index = _G })
end

function Battle.ScriptCoroutine(script, env, ...)
	coroutine.yield()
	script(...)
end

-- waits seconds of the battle's time
function Battle.Wait(seconds)
	while seconds > 0 do
		seconds = seconds - coroutine.yield()
	end
end

-- waits while the character's last animation plays
function Battle.WaitAnimation(character)
	while character:IsLastPlayAnimationPlaying() do
		coroutine.yield()
	end
end

-- the battle's random numbers: BattleRandom, seeded the same on each replay
math.random = function(...)
	return Battle.System:LuaMathRandom(...)
end
