-- Version: the version check that start-up and hot update run (AppManager calls Version.OnVersion).
-- The game's other modules load with it, so the lifecycle calls find them.
require "Game"

Version = Version or {}
Version.version = "1"
Version.support = "1"

function Version.OnVersion()
    XDebug.Log("Version.OnVersion " .. Version.version)
end

return Version
