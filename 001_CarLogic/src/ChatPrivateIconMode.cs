public enum ChatPrivateIconMode
{
     /// <summary>
     /// The values 0 to 2 make UnVisible the default.
     /// </summary>
     UnVisible=0,   //不可见
     Visible,      //可见
     NewMsg,    //有新消息
}
