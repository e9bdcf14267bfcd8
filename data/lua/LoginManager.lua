-- LoginManager: the debug console's guest login button calls LoginManager.OnGuestClick.
LoginManager = LoginManager or {}

function LoginManager.OnGuestClick()
    XDebug.Log("LoginManager.OnGuestClick")
end

return LoginManager
