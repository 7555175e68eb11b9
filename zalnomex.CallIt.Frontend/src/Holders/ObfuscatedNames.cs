namespace Holders{internal delegate void SenderEventHandler(object sender,SenderEventArgs e);}
