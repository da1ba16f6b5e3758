-- LuaRoot/HomeMenu/Root.lua: runs the home characters' scripts (HomeCharacterSystem, HomeMenu.ScriptThread).
-- ScriptThread.New makes each script's environment with HomeMenu.NewFunctionEnv and runs HomeMenu.ScriptCoroutine(script, env)
-- in a coroutine; each ScriptThread.Update resumes it with the time that passed, the script's _ENV set to that environment.

-- additional: the values the script sees beside the globals (target: the character it moves)
function HomeMenu.NewFunctionEnv(additional)
	local env = {}
	if additional ~= nil then
		for key, value in pairs(additional) do
			env[key] = value
		end
	end
	return setmetatable(env, { __index = _G })
end

-- the script starts at the first update: each coroutine.yield() in it waits a frame and returns the time that passed
function HomeMenu.ScriptCoroutine(script, env)
	coroutine.yield()
	script()
end
