-- home_speaker_walk_event_claudia.lua: what クローディア, the tutorial's guide, does in the home while she waits (HomeCharacter.startMove
-- runs it; HomeCharacterSystem resumes it each frame with the time that passed). target: the character. She stands where she is.
while true do
	coroutine.yield()
end
