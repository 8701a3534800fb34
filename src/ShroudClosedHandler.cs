// ReSharper disable once CheckNamespace

public delegate void ShroudClosedHandler(Shroud shroud);
