namespace EvreRex
{
	/// <summary>
	/// These numbers mirror GDI+ constants, so they must not be renumbered.
	/// </summary>
	internal enum BrushType
	{
	   BrushTypeSolidColor       = 0,
	   BrushTypeHatchFill        = 1,
	   BrushTypeTextureFill      = 2,
	   BrushTypePathGradient     = 3,
	   BrushTypeLinearGradient   = 4
	};
    /// <summary>
    /// Values run from 0 to 6 in declaration order. ColorAdjustTypeCount (5) is the number of real
    /// types, and Any comes after it.
    /// </summary>
    internal enum ColorAdjustType
    {
        ColorAdjustTypeDefault,
        ColorAdjustTypeBitmap,
        ColorAdjustTypeBrush,
        ColorAdjustTypePen,
        ColorAdjustTypeText,
        ColorAdjustTypeCount,
        ColorAdjustTypeAny    // Reserved
    };

	// This enumeration specifies how an entire region is to be filled.

	internal enum FillMode  // FillMode
	{
		FillModeAlternate,  // 0, Same as "Even-Odd" rule.
		FillModeWinding     // 1, Same as "Non Zero" rule.
	}


	internal enum CombineMode  // CombineMode
	{
	   CombineModeReplace,     // 0
	   CombineModeIntersect,   // 1
	   CombineModeUnion,       // 2
	   CombineModeXor,         // 3
	   CombineModeExclude,     // 4
	   CombineModeComplement   // 5 (Exclude From)
	}

	internal enum WrapMode  // WrapMode
	{
		WrapModeTile,       // 0
		WrapModeTileFlipX,  // 1
		WrapModeTileFlipY,  // 2
		WrapModeTileFlipXY, // 3
		WrapModeClamp       // 4
	}

	// Dash style is applicable to Pen only.

	internal enum DashStyle
	{
		DashStyleSolid      = 0,
		DashStyleDash       = 1,
		DashStyleDot        = 2,
		DashStyleDashDot    = 3,
		DashStyleDashDotDot = 4,
		DashStyleCustom     = 5   // Not used
	}


	// Dash cap is applicable to Pen only.
	internal enum DashCap
	{
		/// <summary>
		/// Value 1 is not used. Round (2) and Triangle (3) share their numbers with the matching
		/// LineCap members.
		/// </summary>
		DashCapFlat     = 0,
		DashCapRound    = 2,
		DashCapTriangle = 3
	}

	// Flag to indicate the type of the line end.    

	internal enum LineCap
	{
		LineCapFlat          = 0,
		LineCapSquare        = 1,
		LineCapRound         = 2,
		LineCapTriangle      = 3,

		/// <summary>
		/// Bit 0x10 marks an anchor cap, and the low four bits give the matching basic cap, e.g.
		/// 0x12 &amp; 0x0f = 2, which is LineCapRound.
		/// </summary>
		LineCapNoAnchor      = 0x10, // corresponds to flat cap
		LineCapSquareAnchor  = 0x11, // corresponds to square cap
		LineCapRoundAnchor   = 0x12, // corresponds to round cap
		LineCapDiamondAnchor = 0x13, // corresponds to triangle cap
		LineCapArrowAnchor   = 0x14, // no correspondence

		LineCapCustom        = 0xff, // custom cap

		/// <summary>
		/// A cap is an anchor when (cap &amp; 0xf0) is nonzero. LineCapCustom (0xff) also has bits
		/// inside this mask.
		/// </summary>
		LineCapAnchorMask    = 0xf0  // mask to check for anchor or not.
	}

	/* Status return values from GDI+ methods */

	internal enum GpStatus
	{
		/// <summary>
		/// Only Ok (0) means success; every other value is a failure code.
		/// </summary>
		Ok = 0,
		GenericError = 1,
		InvalidParameter = 2,
		OutOfMemory = 3,
		ObjectBusy = 4,
		InsufficientBuffer = 5,
		NotImplemented = 6,
		Win32Error = 7,
		WrongState = 8,
		Aborted = 9,
		FileNotFound = 10,
		ValueOverflow = 11,
		AccessDenied = 12,
		UnknownImageFormat = 13,
		FontFamilyNotFound = 14,
		FontStyleNotFound = 15,
		NotTrueTypeFont = 16,
		UnsupportedGdiplusVersion = 17,
		GdiplusNotInitialized = 18,
		PropertyNotFound = 19,
		PropertyNotSupported = 20
	}

	internal enum LinearGradientMode
	{
	   LinearGradientModeHorizontal = 0,
	   LinearGradientModeVertical = 1,
	   LinearGradientModeForwardDiagonal = 2,
	   LinearGradientModeBackwardDiagonal = 3
	};

	/// <summary>
	/// SmoothingMode reuses these values for its first four members.
	/// </summary>
	internal enum QualityMode
	{
		QualityModeInvalid   = -1,
		QualityModeDefault   = 0,
		QualityModeLow       = 1, // Best performance
		QualityModeHigh      = 2  // Best rendering quality
	}

	internal enum PenAlignment
	{
	    // Center the Pen on the line
	    PenAlignmentCenter,
    
	    // Inset the Pen alignment to the interior
	    PenAlignmentInset
	}

	/// <summary>
	/// ConvertToGradientTemplate always picks TopToBottom.
	/// </summary>
	internal enum GradientFillDirection
	{
		TopToBottom,
		LeftToRight
	}

	internal enum HatchStyle
	{
		/// **************************************************
		/// GDI+ Specific Hatch-Styles
		/// **************************************************
		HatchStyleMin                       =  0,
		/// <summary>
		/// Min and Max are aliases for the first and last real styles (0 and 52), while Total (53)
		/// is the count of styles.
		/// </summary>
		HatchStyleMax                       = 52,

    
		/// **************************************************
		/// Gdiplus and GDI both have these styles
		/// **************************************************
		HatchStyleHorizontal                =  0,
		HatchStyleVertical                  =  1,
		HatchStyleForwardDiagonal           =  2,
		HatchStyleBackwardDiagonal          =  3,
		HatchStyleCross                     =  4,
		HatchStyleDiagonalCross             =  5,

		HatchStyle05Percent                 =  6,
		HatchStyle10Percent                 =  7,
		HatchStyle20Percent                 =  8,
		HatchStyle25Percent                 =  9,
		HatchStyle30Percent                 = 10,
		HatchStyle40Percent                 = 11,
		HatchStyle50Percent                 = 12,
		HatchStyle60Percent                 = 13,
		HatchStyle70Percent                 = 14,
		HatchStyle75Percent                 = 15,
		HatchStyle80Percent                 = 16,
		HatchStyle90Percent                 = 17,
		HatchStyleLightDownwardDiagonal     = 18,
		HatchStyleLightUpwardDiagonal       = 19,
		HatchStyleDarkDownwardDiagonal      = 20,
		HatchStyleDarkUpwardDiagonal        = 21,
		HatchStyleWideDownwardDiagonal      = 22,
		HatchStyleWideUpwardDiagonal        = 23,
		HatchStyleLightVertical             = 24,
		HatchStyleLightHorizontal           = 25,
		HatchStyleNarrowVertical            = 26,
		HatchStyleNarrowHorizontal          = 27,
		HatchStyleDarkVertical              = 28,
		HatchStyleDarkHorizontal            = 29,
		HatchStyleDashedDownwardDiagonal    = 30,
		HatchStyleDashedUpwardDiagonal      = 31,
		HatchStyleDashedHorizontal          = 32,
		HatchStyleDashedVertical            = 33,
		HatchStyleSmallConfetti             = 34,
		HatchStyleLargeConfetti             = 35,
		HatchStyleZigZag                    = 36,
		HatchStyleWave                      = 37,
		HatchStyleDiagonalBrick             = 38,
		HatchStyleHorizontalBrick           = 39,
		HatchStyleWeave                     = 40,
		HatchStylePlaid                     = 41,
		HatchStyleDivot                     = 42,
		HatchStyleDottedGrid                = 43,
		HatchStyleDottedDiamond             = 44,
		HatchStyleShingle                   = 45,
		HatchStyleTrellis                   = 46,
		HatchStyleSphere                    = 47,
		HatchStyleSmallGrid                 = 48,
		HatchStyleSmallCheckerBoard         = 49,
		/// <summary>
		/// LargeGrid shares the value 4 with HatchStyleCross, so the two cannot be told apart once
		/// converted to a number.
		/// </summary>
		HatchStyleLargeGrid                 =  4,
		HatchStyleLargeCheckerBoard         = 50,
		HatchStyleOutlinedDiamond           = 51,
		HatchStyleSolidDiamond              = 52,

		HatchStyleTotal                     = 53,
	}

	internal enum WarpMode 
	{
	    WarpModePerspective,   // 0
	    WarpModeBilinear       // 1
	}

	internal enum SmoothingMode
	{
		/// <summary>
		/// Invalid through HighQuality take -1 to 2 from QualityMode. None and AntiAlias continue
		/// implicitly at 3 and 4.
		/// </summary>
		SmoothingModeInvalid     = QualityMode.QualityModeInvalid,
		SmoothingModeDefault     = QualityMode.QualityModeDefault,
		SmoothingModeHighSpeed   = QualityMode.QualityModeLow,
		SmoothingModeHighQuality = QualityMode.QualityModeHigh,
		SmoothingModeNone,
		SmoothingModeAntiAlias
	}

	internal enum Unit
	{
		UnitWorld,      // 0 -- World coordinate (non-physical unit)
		UnitDisplay,    // 1 -- Variable -- for PageTransform only
		UnitPixel,      // 2 -- Each unit is one device pixel.
		UnitPoint,      // 3 -- Each unit is a printer's point, or 1/72 inch.
		UnitInch,       // 4 -- Each unit is 1 inch.
		UnitDocument,   // 5 -- Each unit is 1/300 inch.
		UnitMillimeter  // 6 -- Each unit is 1 millimeter.
	}

	internal enum FlushIntention
	{
	    FlushIntentionFlush = 0, // Flush all batched rendering operations
	    FlushIntentionSync = 1 // Flush all batched rendering operations and wait for them to complete
	}

	internal enum LineJoin
	{
	    /// <summary>
	    /// The numbers must match the native line join values.
	    /// </summary>
	    LineJoinMiter = 0,
	    LineJoinBevel = 1,
	    LineJoinRound = 2,
	    LineJoinMiterClipped = 3
	}
}
