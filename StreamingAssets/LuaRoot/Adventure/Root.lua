-- LuaRoot/Adventure/Root.lua: runs a story script (AdventureSystem).
-- AdventureSystem.LoadScript hands the loaded script and its own _ENV to Adventure.SetScript; AdventureSystem.Update calls
-- Adventure.ResumeScript(delta_time) each frame until it returns false. The script runs as a coroutine: each
-- coroutine.yield() waits a frame and returns the time that passed.

local script_ = nil

-- wait(done), for the scripts: waits frame by frame until done() holds
local function wait(done)
	while not done() do
		coroutine.yield()
	end
end

-- say(id), for the scripts: one line of the loaded message file; the screen tap goes on to the next
local function say(id)
	local window = AdventureSystem:GetMessageWindow()
	window:SetMessage(id, 3000, 3002)
	window:Play()
	wait(function() return window:is_end() end)
end

-- env: the script's _ENV (an empty table); the script has wait and say, and sees the globals (AdventureSystem, the
-- Adventure classes) through it
function Adventure.SetScript(chunk, env)
	env.wait = wait
	env.say = say
	setmetatable(env, { __index = _G })
	script_ = coroutine.create(chunk)
end

-- one step of the script; true while it goes on
function Adventure.ResumeScript(delta_time)
	if script_ == nil then
		return false
	end
	local ok, message = coroutine.resume(script_, delta_time)
	if not ok then
		error(debug.traceback(script_, message), 0)
	end
	return coroutine.status(script_) ~= "dead"
end
