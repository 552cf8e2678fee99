/*
 * Declares a delegate that takes command parameters as a string array and returns a string.
 */
using Com.Google.Android.Gms.Common.Api;

public delegate string CommandHandler(string[] commandparams);
