-- home_speaker_walk_event_saya.lua: what 紗夜 does in the home while nobody talks to her (HomeCharacter.startMove runs it; HomeCharacterSystem
-- resumes it each frame with the time that passed). target: the character (HomeMenu.Character). She stands a while, then
-- walks a step aside and back.
local function wait(seconds)
	local time = 0
	while time < seconds do
		time = time + coroutine.yield()
	end
end

local function walk(dx, seconds)
	local from = target:position()
	local time = 0
	target:PlayAnimation("walk")
	while time < seconds do
		time = time + coroutine.yield()
		local rate = math.min(time / seconds, 1)
		target:position(Vector3.New(from.x + dx * rate, from.y, from.z))
	end
	target:PlayAnimation("idle")
end

while true do
	wait(6)
	walk(0.3, 1)
	wait(4)
	walk(-0.3, 1)
end
