public enum ActionType:int{
	/// <summary>
	/// check device id req.
	/// </summary>
	CheckDeviceId = 1000,
	/// <summary>
	/// fast register req.
	/// </summary>
	FastRegister = 1001,
	/// <summary>
	/// fast login req.
	/// </summary>
	FastLogin = 1002,
	/// <summary>
	/// login req.
	/// </summary>
	Login = 1003,
	/// <summary>
	/// update user information req.
	/// </summary>
	UpdateUserInformation = 1004,
	/// <summary>
	/// get user information req.
	/// </summary>
	GetUserInformation = 1005,
	/// <summary>
	/// update password req.
	/// </summary>
	UpdatePassword = 1006,
	/// <summary>
	/// logout req.
	/// </summary>
	Logout = 1007,
	/// <summary>
	/// send email req.
	/// </summary>
	SendEmail = 1008,
	/// <summary>
	/// check email is available.
	/// </summary>
	CheckEmail = 1009,
	/// <summary>
	/// register user by email req.
	/// </summary>
	Register = 1010,
	/// <summary>
	/// 第三方登陆req .
	/// </summary>
	ThirdPartyLogin = 1011,
	/// <summary>
	/// 第三方账号注册
	/// </summary>
	ThirdPartyRegister = 1012,
	/// <summary>
	/// bind third party
	/// </summary>
	BindingThirdParty = 1013,
	/// <summary>
	/// user feed back
	/// </summary>
	UserFeedBack = 1014,
	/// <summary>
	/// game version
	/// </summary>
	GameVersion = 1015,
	/// <summary>
	/// cancel binding device id
	/// </summary>
	CancelBindingDeviceId=1016,
	/// <summary>
	/// email login
	/// </summary>
	EmailLogin=1017,
	/// <summary>
	/// check auth
	/// </summary>
	CheckAuth=1018,
	/// <summary>
	/// get ranking
	/// </summary>
	GetRanking=1019,
	/// <summary>
	/// add ranking
	/// </summary>
	AddRanking=1020,
	/// <summary>
	/// save game data
	/// </summary>
	SaveData=1021,
	/// <summary>
	/// load game data
	/// </summary>
	LoadData=1022,
	/// <summary>
	/// bind third party .
	/// </summary>
	Bind=1023,
	/// <summary>
	/// bind third party .
	/// </summary>
	Bind2=1024,
	/// <summary>
	/// check version
	/// </summary>
	CheckVersion = 1025,
}
