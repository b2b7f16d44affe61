CREATE TABLE "CustomSettings" (
    "Key" integer PRIMARY KEY,
    "Value" text
);

CREATE TABLE "PlatformVersions" (
    "PlatformId" smallint NOT NULL,
    "Version" text NOT NULL,
    "IsAllowed" boolean NOT NULL,
    "Created" integer NOT NULL,
    PRIMARY KEY ("PlatformId", "Version")
);

CREATE TABLE "PlatformHashKeys" (
    "Id" serial PRIMARY KEY,
    "PlatformId" smallint NOT NULL,
    "HashCode" bytea NOT NULL
);

CREATE TABLE "FileHashKeys" (
    "Id" serial PRIMARY KEY,
    "PlatformId" smallint NOT NULL,
    "Version" text NOT NULL,
    "FileName" text NOT NULL,
    "HashCode" bytea NOT NULL
);
