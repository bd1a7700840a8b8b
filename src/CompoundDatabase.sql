-- The compound database's tables that InletMethod reads. Blobs are stored as hexadecimal text.
CREATE TABLE Methods (MethodID INTEGER PRIMARY KEY, AnalysisID INTEGER NOT NULL, Summary TEXT NOT NULL);
CREATE TABLE MethodBlobs (MethodBlobID INTEGER PRIMARY KEY, MethodID INTEGER NOT NULL, Extension TEXT NOT NULL, Blob TEXT NOT NULL);
