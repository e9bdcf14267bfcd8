-- Game: the app's lifecycle calls from AppManager.
require "Network"
require "GameCenter"
require "NativeAgent"
require "Http"
require "LoginManager"

Game = Game or {}

function Game.OnGamePause()
    XDebug.Log("Game.OnGamePause")
end

function Game.OnGameResume()
    XDebug.Log("Game.OnGameResume")
end

function Game.OnKeyboard(key)
    XDebug.Log("Game.OnKeyboard " .. tostring(key))
end

function Game.OnDestroy()
    XDebug.Log("Game.OnDestroy")
end

return Game
