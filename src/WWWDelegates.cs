/*
 * Declares callback signatures for WWW requests: batch completion, failure, fatal errors, raw or
 * parsed responses, and progress or index changes.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// error_code falls back to ErrorCode.NON_ERROR; the generic form below takes a typed list and no
/// error code.
/// </summary>
public delegate void WWWAllRequestCompleted ( List<WWW> results, ErrorCode error_code = ErrorCode.NON_ERROR );
public delegate void WWWAllRequestCompleted<T> ( List<T> results );
public delegate void WWWFailed ( string errorMessage );
public delegate void WWWFatalHandler ();
public delegate void WWWImageResponce ( WWW www, byte[] responce );
public delegate void WWWJSONResponce<T> ( WWW www, T data );
public delegate void WWWMultiRequestProgress ( float progress );
public delegate void WWWProgressChanged ( float progress );
public delegate void WWWRequestIndexChanged ( int index );
public delegate void WWWResponce ( WWW www, byte[] responce );
