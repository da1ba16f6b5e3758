-- tutorial_001: the opening story of the tutorial (TutorialAdventure plays it); its lines are in tutorial_001_msg.
local window = AdventureSystem:GetMessageWindow()
local direction = AdventureSystem:GetDirection()

AdventureSystem:LoadBg("bg_school_gate")
window:LoadMessage("adv/", "tutorial_001_msg")
wait(function() return AdventureSystem:BgIsLoaded() and window:is_message_load() end)

direction:FadeIn({ r = 0, g = 0, b = 0, a = 1 }, 0.5)
wait(function() return direction:is_end() end)
window:Open()
wait(function() return window:is_end() end)

say(1)
say(2)

window:Close()
wait(function() return window:is_end() end)
