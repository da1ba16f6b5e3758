-- LuaRoot/Root.lua: what every Lua state of the game loads first (LuaStateInitializer).
-- Vector2, Vector3, Vector4 and Quaternion are plain tables: the C# side (UniLuaHelper.UnityClasses.Convert) pushes them
-- with New and reads their x, y, z, w fields.

Vector2 = {}

function Vector2.New(x, y)
	return { x = x, y = y }
end

Vector3 = {}

function Vector3.New(x, y, z)
	return { x = x, y = y, z = z }
end

Vector4 = {}

function Vector4.New(x, y, z, w)
	return { x = x, y = y, z = z, w = w }
end

Quaternion = {}

function Quaternion.New(x, y, z, w)
	return { x = x, y = y, z = z, w = w }
end
